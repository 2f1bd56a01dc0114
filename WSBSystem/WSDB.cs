/*
 * Keeps each project's cards in a dictionary keyed by card ID, which is itself held under the
 * project's DBID. Cards go in and come out through Clone(false), so the store hands out those
 * results rather than its own instances.
 */
using System.Collections.Generic;
using System.Linq;
using WSBKernel;

namespace WSBSystem
{
    /// <summary>
    /// The card store of the projects, kept in memory: copies of the cards as they were last set.
    /// </summary>
    public class WSDB
    {
        private readonly Dictionary<int, Dictionary<int, WSCard>> m_Store = new Dictionary<int, Dictionary<int, WSCard>>();
        /// <summary>
        /// Shared by all projects, so IDs never repeat across them; the first NewCardID returns 1.
        /// </summary>
        private int m_iLastCardID = 0;

        internal int NewCardID()
        {
            return ++m_iLastCardID;
        }

        /// <summary>
        /// Any lookup, even a delete or a read, creates an empty store for an unknown DBID.
        /// </summary>
        private Dictionary<int, WSCard> GetProjectStore(int iDBID)
        {
            Dictionary<int, WSCard> aStore;
            if (!m_Store.TryGetValue(iDBID, out aStore))
                m_Store[iDBID] = aStore = new Dictionary<int, WSCard>();
            return aStore;
        }

        public bool SetCard(int iDBID, WSCard rCard)
        {
            GetProjectStore(iDBID)[rCard.CardID] = rCard.Clone(false);
            return true;
        }

        internal bool DeleteCard(int iDBID, int iCardID)
        {
            return GetProjectStore(iDBID).Remove(iCardID);
        }

        internal List<WSCard> GetCards(int iDBID, int iCategoryID)
        {
            return GetProjectStore(iDBID).Values.Where(c => c.CategoryID == iCategoryID).OrderBy(c => c.CardID).Select(c => c.Clone(false)).ToList();
        }
    }
}
