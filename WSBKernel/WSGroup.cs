using System.Collections.Generic;

namespace WSBKernel
{
    /// <summary>
    /// A group of fields that belong together, one per slot category (the parts of a name, the
    /// company, department and title of an organization).
    /// </summary>
    public class WSGroup
    {
        private Dictionary<WCFieldCateID, WSField> m_Fields = new Dictionary<WCFieldCateID, WSField>();

        public WSField this[WCFieldCateID cate]
        {
            get
            {
                WSField aField;
                return m_Fields.TryGetValue(cate, out aField) ? aField : null;
            }
        }

        public void SetField(WCFieldCateID cate, ref WSField field)
        {
            m_Fields[cate] = field;
        }

        internal IEnumerable<WSField> GetFields()
        {
            return m_Fields.Values;
        }

        internal WSGroup Clone()
        {
            WSGroup aGroup = (WSGroup)MemberwiseClone();
            aGroup.m_Fields = new Dictionary<WCFieldCateID, WSField>();
            foreach (KeyValuePair<WCFieldCateID, WSField> aPair in m_Fields)
                aGroup.m_Fields[aPair.Key] = aPair.Value == null ? null : aPair.Value.Clone();
            return aGroup;
        }
    }

    public class WSNameGroup : WSGroup
    {
        /// <summary>
        /// The general options' name order: false puts the given name first, true the family name.
        /// </summary>
        public static bool FamilyNameFirst = false;

        /// <summary>
        /// The full name: first, middle and last joined in the name order, empty parts left out.
        /// </summary>
        public string Name
        {
            get
            {
                List<string> listParts = FamilyNameFirst
                    ? new List<string> { Part(WCFieldCateID.NAME_LAST), Part(WCFieldCateID.NAME_FIRST), Part(WCFieldCateID.NAME_MIDDLE) }
                    : new List<string> { Part(WCFieldCateID.NAME_FIRST), Part(WCFieldCateID.NAME_MIDDLE), Part(WCFieldCateID.NAME_LAST) };
                listParts.RemoveAll(string.IsNullOrEmpty);
                return string.Join(" ", listParts);
            }
        }

        private string Part(WCFieldCateID cate)
        {
            return this[cate] == null ? "" : this[cate].ToString().Trim();
        }
    }

    /// <summary>
    /// The groups or fields of a card of one kind, up to MaxCount. An index at or past Count gives
    /// null.
    /// </summary>
    public class WSCardList<T> where T : class
    {
        private List<T> m_Items = new List<T>();

        public WSCardList(int iMaxCount)
        {
            MaxCount = iMaxCount;
        }

        public int MaxCount { get; private set; }

        public int Count
        {
            get { return m_Items.Count; }
        }

        public T this[int iIndex]
        {
            get { return iIndex >= 0 && iIndex < m_Items.Count ? m_Items[iIndex] : null; }
        }

        public void Add(T item)
        {
            m_Items.Add(item);
        }

        public void RemoveAt(int iIndex)
        {
            m_Items.RemoveAt(iIndex);
        }

        public void Clear()
        {
            m_Items.Clear();
        }
    }

    /// <summary>
    /// The name or organization groups of a card; a slot at or past Count is free.
    /// </summary>
    public class WSGroupList<T> : WSCardList<T> where T : WSGroup, new()
    {
        public WSGroupList(int iMaxCount) : base(iMaxCount)
        {
        }

        /// <summary>
        /// Appends an empty group and returns its index.
        /// </summary>
        public int AddEmpty()
        {
            Add(new T());
            return Count - 1;
        }

        public void Remove(int iIndex)
        {
            RemoveAt(iIndex);
        }
    }

    /// <summary>
    /// The fields of a card of one kind (phones, mails and so on).
    /// </summary>
    public class WSFieldList : WSCardList<WSField>
    {
        public WSFieldList(int iMaxCount) : base(iMaxCount)
        {
        }
    }
}
