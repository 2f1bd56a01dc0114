using System.Collections.Generic;
using WSBKernel;

namespace WSBSystem
{
    public class WSCategory
    {
        public int ID { get; private set; }
        public string Name { get; private set; }

        public WSCategory(int iID, string strName)
        {
            ID = iID;
            Name = strName;
        }
    }

    /// <summary>
    /// The cards of the current category, in the order they were loaded or added, and which of
    /// them is the current card.
    /// </summary>
    public class WSCardCollection
    {
        private readonly WSSystem m_System;
        private int m_iCurrent = -1;
        private WSCategory m_CurrentCategory = null;

        internal WSCardCollection(WSSystem rSystem)
        {
            m_System = rSystem;
        }

        public List<WSCard> CardCollection { get; private set; } = new List<WSCard>();

        public WSCard GetCurrentCard()
        {
            return m_iCurrent >= 0 && m_iCurrent < CardCollection.Count ? CardCollection[m_iCurrent] : null;
        }

        public int GetCurrentCardIndex()
        {
            return m_iCurrent;
        }

        public int GetCount()
        {
            return CardCollection.Count;
        }

        /// <summary>
        /// Makes rList[iIndex] the current card; false when that card is not in the collection.
        /// </summary>
        public bool SetSelectCards(List<WSCard> rList, int iIndex)
        {
            int iFound = CardCollection.FindIndex(c => c.CardID == rList[iIndex].CardID);
            if (iFound < 0)
                return false;
            m_iCurrent = iFound;
            return true;
        }

        /// <summary>
        /// Moves one card forward and returns the current card; at the end it stays.
        /// </summary>
        public WSCard Next()
        {
            if (m_iCurrent < CardCollection.Count - 1)
                m_iCurrent++;
            return GetCurrentCard();
        }

        /// <summary>
        /// Moves one card back (the toolbar's previous card) and returns the current card; at the
        /// start it stays.
        /// </summary>
        public WSCard Last()
        {
            if (m_iCurrent > 0)
                m_iCurrent--;
            return GetCurrentCard();
        }

        public WSCategory GetCurrentCategory()
        {
            return m_CurrentCategory;
        }

        /// <summary>
        /// The label new cards get; the collection shows every label.
        /// </summary>
        public string GetCurrentLabel()
        {
            return "";
        }

        /// <summary>
        /// Replaces the card that has the same ID. Raises nothing.
        /// </summary>
        public void Update(WSCard rCard)
        {
            int iFound = CardCollection.FindIndex(c => c.CardID == rCard.CardID);
            if (iFound >= 0)
                CardCollection[iFound] = rCard;
        }

        /// <summary>
        /// Switches to another category: leaves the old cards and raises OnCategoryChange, then
        /// loads that category's cards from the store, raising Save for each.
        /// </summary>
        public void SetCurrentCategory(WSCategory category)
        {
            m_CurrentCategory = category;
            CardCollection = new List<WSCard>();
            m_iCurrent = -1;
            m_System.GetEvent().NotifyCategoryChange(this, category);

            CardCollection = m_System.GetDB().GetCards(m_System.GetCurrProject().DBID, category.ID);
            m_iCurrent = CardCollection.Count > 0 ? 0 : -1;
            foreach (WSCard aCard in CardCollection.ToArray())
                m_System.GetEvent().NotifyCardCollectionChange(this, CardCollectionArgActions.Save, aCard);
        }

        internal void Add(WSCard rCard)
        {
            CardCollection.Add(rCard);
            if (m_iCurrent < 0)
                m_iCurrent = 0;
        }

        /// <summary>
        /// Takes the card out; the current card moves to a neighbour.
        /// </summary>
        internal void Remove(WSCard rCard)
        {
            int iFound = CardCollection.FindIndex(c => c.CardID == rCard.CardID);
            if (iFound < 0)
                return;
            CardCollection.RemoveAt(iFound);
            if (iFound < m_iCurrent || m_iCurrent >= CardCollection.Count)
                m_iCurrent--;
        }
    }

    public class WSGlobalObj
    {
        public WSCardCollection CardCollection { get; private set; }

        internal WSGlobalObj(WSSystem rSystem)
        {
            CardCollection = new WSCardCollection(rSystem);
        }
    }
}
