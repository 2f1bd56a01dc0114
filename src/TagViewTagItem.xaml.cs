/*
 * A radio-button item that carries one card: a mouse press on it, when a card is set, first raises
 * the tag-to-field event with DataSave, then makes that card the only selected card and announces
 * the selection change.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace WSAEdit
{
    /// <summary>
    /// TagViewTagItem.xaml 的交互逻辑
    /// </summary>
    public partial class TagViewTagItem : System.Windows.Controls.RadioButton
    {
        public TagViewTagItem()
        {
            this.InitializeComponent();
        }

        private WSBKernel.WSCard m_aCard;
        public WSBKernel.WSCard aCard
        {
            get { return m_aCard; }
            set { m_aCard = value; }
        }

        private void raBN_PreMouseDown(object sender, MouseEventArgs e)
        {
            // Without a card, no events are raised and the current selection is left as it is.
            if (aCard != null)
            {
                WSBSystem.WSSystem.GetSystem().GetEvent().NotifyPassEventTagToFieldofEdit(this, xGrobal.wParamMem.DataSave, null);
                System.Collections.Generic.List<WSBKernel.WSCard> aSelectCardsList = new System.Collections.Generic.List<WSBKernel.WSCard>();
                aSelectCardsList.Add(aCard);
                WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.SetSelectCards(aSelectCardsList, 0);
                WSBSystem.WSSystem.GetSystem().GetEvent().NotifyCardSelectedChange(this ,aCard);
            }
        }




    }
}
