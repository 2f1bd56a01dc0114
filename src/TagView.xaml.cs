/*
 * Shows one tag item per card in a wrap panel and keeps the list in step with the card collection
 * through shared system events. Loaded subscribes to three events and picks a sample string by
 * kernel charset. OnMsgPassFieldtoTagofEdit then rebuilds, clears, appends or renames items
 * according to a wParamMem code. Every item ends up with the shared tag font size and one common
 * width, which SentFontChangeMsg measures from that sample string. Ctrl+wheel changes the shared
 * size, and Left or Right moves the card selection to a neighbouring tag. State lives in the
 * xGrobal global: m_currentCard, IsEditView and g_GrobalFontSizeTag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WSAEdit
{
    /// <summary>
    /// TagView.xaml 的互動邏輯
    /// </summary>
    public partial class TagView : UserControl
    {
        /// <summary>
        /// Scratch reference to the item being built. Each build path overwrites it, and
        /// ReleaseElements sets it to null, so it carries nothing from one event to the next.
        /// </summary>
        TagViewTagItem m_TagViewTagItem = null;

        /// <summary>
        /// Sample text whose measured width becomes every item's width. GetTagItemStringContainer
        /// sets it from the charset and leaves it unchanged for charsets it does not list.
        /// </summary>
        string m_MaxString = "";

        /// <summary>
        /// Only ScrollViewer_PreMouseWheel checks these bounds; nothing else in this control clamps
        /// the shared size.
        /// </summary>
        private const int FONTSIZE_MAX = 18; //TagView Max Font
        private const int FONTSIZE_MIN = 8; //TagView Min Font

        public TagView()
        {
            InitializeComponent();
        }

        private void TagView_Loaded(object sender, RoutedEventArgs e)
        {
            // Handlers are hooked only when the system object exists. They are hooked on every
            // Loaded event and unhooked on Unloaded, so a control loaded again holds one of each.
            if (WSBSystem.WSSystem.GetSystem() != null)
            {
                WSBSystem.WSSystem.GetSystem().GetEvent().OnMsgPassFieldtoTagofEdit += new WSBSystem.WSEvent.EventPassInEdit(OnMsgPassFieldtoTagofEdit);
                WSBSystem.WSSystem.GetSystem().GetEvent().OnCardSelectedChange += new WSBSystem.WSEvent.EventCardSelectedChange(TagView_OnCardSelectedChange);
                WSBSystem.WSSystem.GetSystem().GetEvent().OnCardDeleted += new WSBSystem.WSEvent.EventCard(TagView_OnCardDeleted);
                // This runs on every load, so the measuring string follows the charset current at
                // load time.
                GetTagItemStringContainer();
            }

        }

        private void TagView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading unhooks what Loaded hooked: a control taken out of the view is not kept
            // alive by the shared events, and one loaded again is hooked once.
            if (WSBSystem.WSSystem.GetSystem() != null)
            {
                WSBSystem.WSSystem.GetSystem().GetEvent().OnMsgPassFieldtoTagofEdit -= new WSBSystem.WSEvent.EventPassInEdit(OnMsgPassFieldtoTagofEdit);
                WSBSystem.WSSystem.GetSystem().GetEvent().OnCardSelectedChange -= new WSBSystem.WSEvent.EventCardSelectedChange(TagView_OnCardSelectedChange);
                WSBSystem.WSSystem.GetSystem().GetEvent().OnCardDeleted -= new WSBSystem.WSEvent.EventCard(TagView_OnCardDeleted);
            }
        }

        /// <summary>
        /// Acts only in edit view and compares only the first card of rCardList. The break after
        /// Remove is required, because changing Children while the foreach is still enumerating it
        /// would throw on the next step.
        /// </summary>
        void TagView_OnCardDeleted(object sender, WSBSystem.CardEventArgs e)
        {
            if (xGrobal.GetGlobal().IsEditView)
            {
                foreach (TagViewTagItem TagItem in Wrap_NameAdder.Children)
                {
                    if (e.rCardList[0].CardID == TagItem.aCard.CardID)
                    {
                        Wrap_NameAdder.Children.Remove(TagItem);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only the item matching the new card is set checked; this handler never touches the other
        /// items. A null rCard leaves the list as it is.
        /// </summary>
        void TagView_OnCardSelectedChange(object sender, WSBSystem.CardSelectChangeEventArgs e)
        {
            if (xGrobal.GetGlobal().IsEditView)
            {
                if (e.rCard != null)
                {
                    foreach (TagViewTagItem TagItem in Wrap_NameAdder.Children)
                    {
                        if (e.rCard.CardID == TagItem.aCard.CardID)
                        {
                            TagItem.IsChecked = true;
                            break;
                        }
                    }
                }
            }
        }
        private void OnMsgPassFieldtoTagofEdit(object sender, WSBSystem.EditViewEventArgs e)
        {
            // Compares exact runtime types, so only events raised by a WEditPanel or WEdit_Name
            // instance pass, and a subclass does not. The wParam must also be a wParamMem value
            // before the switch is reached.
            if (sender.GetType() == typeof(WEditPanel) || sender.GetType() == typeof(WEdit_Name))
            {
                if (e.wParam.GetType() == typeof(xGrobal.wParamMem))
                {
                    switch ((xGrobal.wParamMem)e.wParam)
                    {
                        case xGrobal.wParamMem.Initial:
                            ReleaseElements();
                            InitialElement();
                            break;
                        // Only clears the list; a later Initial or AddData fills it again.
                        case xGrobal.wParamMem.CategoryChange:
                            ReleaseElements();
                            break;
                        // Appends one item for the card passed in lParam at the end of the panel.
                        // It is checked when that card's ID equals the collection's current card.
                        // A current card must exist, since its ID is compared.
                        case xGrobal.wParamMem.CollectionChange:
                            if (e.lParam.GetType() == typeof(WSBKernel.WSCard))
                            {
                                if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard() != null)
                                {
                                    m_TagViewTagItem = new TagViewTagItem();
                                    m_TagViewTagItem.aCard = (WSBKernel.WSCard)e.lParam;
                                    String aTag = ((WSBKernel.WSCard)e.lParam).Tag;
                                    if (String.IsNullOrEmpty(aTag))
                                    {
                                        aTag = "Empty";
                                        m_TagViewTagItem.Foreground = System.Windows.Media.Brushes.DarkGoldenrod;
                                    }
                                    m_TagViewTagItem.Content = aTag;
                                    System.Windows.Data.Binding slider_Value_BindToFontSize = new System.Windows.Data.Binding();
                                    slider_Value_BindToFontSize.ElementName = "slider_FontSize";
                                    slider_Value_BindToFontSize.Path = new PropertyPath("Value");
                                    m_TagViewTagItem.SetBinding(TagViewTagItem.FontSizeProperty, slider_Value_BindToFontSize);
                                    // As in AddData, the shared tag size replaces the slider
                                    // binding, and every item gets that size and the common width.
                                    m_TagViewTagItem.FontSize = xGrobal.GetGlobal().g_GrobalFontSizeTag;
                                    if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard().CardID == m_TagViewTagItem.aCard.CardID)
                                        m_TagViewTagItem.IsChecked = true;
                                    Wrap_NameAdder.Children.Add(m_TagViewTagItem);
                                    // Re-measures the width and reapplies size and width to all
                                    // items, not just the new one, so the added tag lines up with
                                    // the rest.
                                    SentFontChangeMsg();
                                }
                            }
                            break;
                        // In edit view this appends a tag for the collection's current card only.
                        // It also copies that card into the global m_currentCard, which the
                        // arrow-key handler later compares against.
                        case xGrobal.wParamMem.AddData:
                            if (xGrobal.GetGlobal().IsEditView)
                            {
                                if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard() != null)
                                {
                                    xGrobal.GetGlobal().m_currentCard = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();

                                    m_TagViewTagItem = new TagViewTagItem();
                                    // string.Clone returns the same instance, so this is simply
                                    // the card's tag text cast back from object.
                                    string CopyName = (String)xGrobal.GetGlobal().m_currentCard.Tag.Clone();
                                    if (String.IsNullOrEmpty(CopyName))
                                    {
                                        CopyName = "Empty";
                                        m_TagViewTagItem.Foreground = System.Windows.Media.Brushes.DarkGoldenrod;
                                    }
                                    m_TagViewTagItem.Content = CopyName;
                                    System.Windows.Data.Binding slider_Value_BindToFontSize = new System.Windows.Data.Binding();
                                    slider_Value_BindToFontSize.ElementName = "slider_FontSize";
                                    slider_Value_BindToFontSize.Path = new PropertyPath("Value");
                                    m_TagViewTagItem.SetBinding(TagViewTagItem.FontSizeProperty, slider_Value_BindToFontSize);
                                    m_TagViewTagItem.FontSize = xGrobal.GetGlobal().g_GrobalFontSizeTag;
                                    m_TagViewTagItem.aCard = xGrobal.GetGlobal().m_currentCard;                               
                                    Wrap_NameAdder.Children.Add(m_TagViewTagItem);
                                    // The new tag is checked after it joins the panel, marking the
                                    // just-added card as selected.
                                    m_TagViewTagItem.IsChecked = true;
                                    SentFontChangeMsg();
                                }
                            }
                            else
                            {
                                // Outside edit view the whole list is cleared and built again
                                // from the collection, as Initial does.
                                ReleaseElements();
                                InitialElement();
                            }
                            break;
                        // Leaves edit view and empties the list. A later AddData therefore takes
                        // the outside-edit-view branch and rebuilds every tag.
                        case xGrobal.wParamMem.BackVM:
                            xGrobal.GetGlobal().IsEditView = false;
                            ReleaseElements();
                            break;
                        // Renames the tag of the collection's current card to the string in
                        // lParam. For example, "" and " " both display "Empty" in DarkGoldenrod,
                        // while "  " (two spaces) is shown as typed in black. The Black branch
                        // undoes an earlier "Empty" colour.
                        case xGrobal.wParamMem.EditFirstGroupFullName:
                            if (e.lParam.GetType() == typeof(string))
                            {
                                if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard() != null)
                                {
                                    xGrobal.GetGlobal().m_currentCard = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();                              
                                    foreach (TagViewTagItem TagItem in Wrap_NameAdder.Children)
                                    {
                                        if (TagItem.aCard.CardID == xGrobal.GetGlobal().m_currentCard.CardID)
                                        {
                                            TagItem.Content = (string)e.lParam;
                                            if (String.IsNullOrEmpty((string)e.lParam) || (string)e.lParam == " ")
                                            {
                                                TagItem.Content = "Empty";
                                                TagItem.Foreground = System.Windows.Media.Brushes.DarkGoldenrod;
                                            }
                                            else
                                                TagItem.Foreground = System.Windows.Media.Brushes.Black;
                                            break;
                                        }                                        
                                    }                                   
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one tag per card in collection order and checks the tag of the current card. If
        /// the collection has no current card, the comparison below uses whatever m_currentCard
        /// already held.
        /// </summary>
        private void InitialElement()
        {
            if (WSBSystem.WSSystem.GetSystem() != null)
            {
                if (WSBSystem.WSSystem.GetSystem().GetGlobalObj() != null)
                {
                    if (WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard() != null)
                        xGrobal.GetGlobal().m_currentCard = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();

                    int CardCount = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.CardCollection.Count;
                    for (int i = 0; i < CardCount; i++)
                    {
                        m_TagViewTagItem = new TagViewTagItem();
                        String aTag = (String)WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.CardCollection[i].Tag.Clone();
                        if (String.IsNullOrEmpty(aTag))
                        {
                            aTag = "Empty";
                            m_TagViewTagItem.Foreground = System.Windows.Media.Brushes.DarkGoldenrod;
                        }
                        m_TagViewTagItem.Content = aTag;
                        System.Windows.Data.Binding slider_Value_BindToFontSize = new System.Windows.Data.Binding();
                        slider_Value_BindToFontSize.ElementName = "slider_FontSize";
                        slider_Value_BindToFontSize.Path = new PropertyPath("Value");
                        m_TagViewTagItem.SetBinding(TagViewTagItem.FontSizeProperty, slider_Value_BindToFontSize);
                        m_TagViewTagItem.FontSize = xGrobal.GetGlobal().g_GrobalFontSizeTag;
                        m_TagViewTagItem.aCard = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.CardCollection[i];
                        if (xGrobal.GetGlobal().m_currentCard.CardID == m_TagViewTagItem.aCard.CardID)
                            m_TagViewTagItem.IsChecked = true;
                        Wrap_NameAdder.Children.Add(m_TagViewTagItem);
                    }
                    // Width is measured once after all tags are added, since every tag gets the
                    // same width.
                    SentFontChangeMsg();
                }
            }            
        }
        /// <summary>
        /// Dropping the children is the whole release; the scratch reference is cleared so it no
        /// longer points at a removed item.
        /// </summary>
        private void ReleaseElements()
        {
            m_TagViewTagItem = null;
            Wrap_NameAdder.Children.Clear();
        }

        /// <summary>
        /// Acts only while either Ctrl key is down. A positive Delta grows the size and any other
        /// Delta, zero included, shrinks it. For example, at 18 a wheel-up changes nothing, and
        /// from 9 two wheel-downs give 8 and then stay at 8.
        /// </summary>
        private void ScrollViewer_PreMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) ||
                System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
            {
                if (e.Delta > 0)
                {
                    if (xGrobal.GetGlobal().g_GrobalFontSizeTag < FONTSIZE_MAX)
                    {
                        xGrobal.GetGlobal().g_GrobalFontSizeTag++;
                        SentFontChangeMsg();
                    }
                }
                else
                {
                    if (xGrobal.GetGlobal().g_GrobalFontSizeTag > FONTSIZE_MIN)
                    {
                        xGrobal.GetGlobal().g_GrobalFontSizeTag--;
                        SentFontChangeMsg();
                    }
                }
                // Ctrl+wheel zooms: the wheel is marked handled, so the view stays where it was
                // while the font size changes instead of scrolling as well.
                ScrollViewer_Tag.ScrollToVerticalOffset(ScrollViewer_Tag.VerticalOffset);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Raises no event. It applies the shared size and one measured width to every tag, so all
        /// tags form equal columns.
        /// </summary>
        private void SentFontChangeMsg()
        {
            if (xGrobal.GetGlobal() != null)
            {
                int iItemWidth = GetMaxStringLength();
                foreach (TagViewTagItem TagItem in Wrap_NameAdder.Children)
                {
                    TagItem.FontSize = xGrobal.GetGlobal().g_GrobalFontSizeTag;
                    TagItem.Width = iItemWidth;
                }
            }
        }

        /// <summary>
        /// Measures m_MaxString with GDI+ in this control's font family at the shared size, in
        /// pixels, on a throwaway 1×1 bitmap. The width is truncated, so for example 63.8 becomes
        /// 63. The using blocks dispose the font, graphics and bitmap on every return.
        /// </summary>
        public int GetMaxStringLength()
        {
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            using (System.Drawing.Font font = new System.Drawing.Font(this.FontFamily.Source, xGrobal.GetGlobal().g_GrobalFontSizeTag, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel))
            {
                System.Drawing.SizeF printSize = graphics.MeasureString(m_MaxString, font);

                return (int)printSize.Width;
            }

        }

        /// <summary>
        /// Both Chinese charsets share one sample string. Any charset not listed keeps the previous
        /// value.
        /// </summary>
        private void GetTagItemStringContainer()
        {
            WSBKernel.WRECOG_CharSet CurrentCharset = WSBSystem.WSSystem.GetSystem().GetProduct().GetDefaultKernelCharset();
            switch (CurrentCharset)
            {
                case WSBKernel.WRECOG_CharSet.RECOG_CHARSET_CHT:
                case WSBKernel.WRECOG_CharSet.RECOG_CHARSET_CHSSWK:
                    m_MaxString = "名片標籤";
                    break;
                case WSBKernel.WRECOG_CharSet.RECOG_CHARSET_ENG:
                    m_MaxString = "WidestTagText";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Left and Right save the card being left, then move the selection to the neighbouring tag
        /// and notify the other views. Up and Down currently change nothing.
        /// </summary>
        private void ScrollViewer_PreKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            System.Collections.Generic.List<WSBKernel.WSCard> newCardList;
            TagViewTagItem preItem = null;
            switch (e.Key)
            {
                // Selects the tag just before the current card's tag. When the current tag is
                // first, or no tag matches, nothing happens.
                case System.Windows.Input.Key.Left:
                    {
                        foreach (object obj in Wrap_NameAdder.Children)
                        {
                            TagViewTagItem TagItem = (TagViewTagItem)obj;
                            if (TagItem.aCard.CardID == xGrobal.GetGlobal().m_currentCard.CardID)
                            {
                                if (preItem != null)
                                {
                                    // As a tag click does, the card being left is saved first. An
                                    // untouched new card is dropped then and its tag removed, so
                                    // the loop is left right after this selection.
                                    WSBSystem.WSSystem.GetSystem().GetEvent().NotifyPassEventTagToFieldofEdit(this, xGrobal.wParamMem.DataSave, null);
                                    preItem.IsChecked = true;
                                    newCardList = new System.Collections.Generic.List<WSBKernel.WSCard>();
                                    newCardList.Add(preItem.aCard);
                                    // The collection's selection is stored as a one-card list
                                    // before NotifyCardSelectedChange, so listeners already find
                                    // the new selection in place.
                                    WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.SetSelectCards(newCardList, 0);
                                    WSBSystem.WSSystem.GetSystem().GetEvent().NotifyCardSelectedChange(this, preItem.aCard);
                                    break;
                                }
                            }
                            // preItem trails the loop by one item, so at the match it holds the
                            // tag just before the current card.
                            preItem = TagItem;
                        }

                        break;
                    }
                // The flag is set at the current card's tag, so the following iteration selects
                // the next tag. When the current tag is last, the loop ends with nothing changed.
                case System.Windows.Input.Key.Right:
                    {
                        bool next = false;
                        foreach (object obj in Wrap_NameAdder.Children)
                        {
                            TagViewTagItem TagItem = (TagViewTagItem)obj;
                            if (next == true)
                            {
                                // The save is raised before the selection moves, as in the Left
                                // case, so edits belong to the card being left.
                                WSBSystem.WSSystem.GetSystem().GetEvent().NotifyPassEventTagToFieldofEdit(this, xGrobal.wParamMem.DataSave, null);
                                TagItem.IsChecked = true;
                                newCardList = new System.Collections.Generic.List<WSBKernel.WSCard>();
                                newCardList.Add(TagItem.aCard);
                                WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.SetSelectCards(newCardList, 0);
                                WSBSystem.WSSystem.GetSystem().GetEvent().NotifyCardSelectedChange(this, TagItem.aCard);
                                next = false;
                                break;
                            }                                                   
                            if (TagItem.aCard.CardID == xGrobal.GetGlobal().m_currentCard.CardID)
                                next = true;
                        }             

                        // e.Handled stays false for the arrow keys, so the scroll viewer still
                        // receives them after the selection moves.
                        break;
                    }
                case System.Windows.Input.Key.Up:
                    {
                        int UpItemIndex = 0;
                        foreach (object obj in Wrap_NameAdder.Children)
                        {
                            TagViewTagItem TagItem = (TagViewTagItem)obj;
                            if (TagItem.aCard.CardID == xGrobal.GetGlobal().m_currentCard.CardID)
                            {
                                // IndexOf gives the tag's position in the panel. UpItemIndex stays
                                // 0 when no tag matches the current card.
                                UpItemIndex = Wrap_NameAdder.Children.IndexOf(TagItem);                                
                                break;
                            }                            
                        }

                        foreach (object obj in Wrap_NameAdder.Children)
                        {
                            TagViewTagItem TagItem = (TagViewTagItem)obj;
                        }

                        break;
                    }
                case System.Windows.Input.Key.Down:
                    {
                        break;
                    }
            }
        }

    }
}
