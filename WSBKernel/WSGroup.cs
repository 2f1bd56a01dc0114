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

        public IEnumerable<WSField> GetFields()
        {
            return m_Fields.Values;
        }

        public WSGroup Clone()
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
    /// The groups of a card of one kind, up to MaxCount. A slot at or past Count is free (null).
    /// </summary>
    public class WSGroupList<T> where T : WSGroup, new()
    {
        private List<T> m_Groups = new List<T>();

        public WSGroupList(int iMaxCount)
        {
            MaxCount = iMaxCount;
        }

        public int MaxCount { get; private set; }

        public int Count
        {
            get { return m_Groups.Count; }
        }

        public T this[int iIndex]
        {
            get { return iIndex >= 0 && iIndex < m_Groups.Count ? m_Groups[iIndex] : null; }
        }

        /// <summary>
        /// Appends an empty group and returns its index.
        /// </summary>
        public int AddEmpty()
        {
            m_Groups.Add(new T());
            return m_Groups.Count - 1;
        }

        public void Add(T group)
        {
            m_Groups.Add(group);
        }

        public void Remove(int iIndex)
        {
            m_Groups.RemoveAt(iIndex);
        }

        public void Clear()
        {
            m_Groups.Clear();
        }
    }

    /// <summary>
    /// The fields of a card of one kind (phones, mails and so on), up to MaxCount.
    /// </summary>
    public class WSFieldList
    {
        private List<WSField> m_Fields = new List<WSField>();

        public WSFieldList(int iMaxCount)
        {
            MaxCount = iMaxCount;
        }

        public int MaxCount { get; private set; }

        public int Count
        {
            get { return m_Fields.Count; }
        }

        public WSField this[int iIndex]
        {
            get { return m_Fields[iIndex]; }
        }

        public void Add(WSField field)
        {
            m_Fields.Add(field);
        }

        public void RemoveAt(int iIndex)
        {
            m_Fields.RemoveAt(iIndex);
        }

        public void Clear()
        {
            m_Fields.Clear();
        }
    }
}
