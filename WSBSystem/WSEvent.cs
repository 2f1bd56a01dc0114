/*
 * Declares the view-mode and edit-command enums, the argument classes, and WSEvent, a hub whose
 * Notify methods each wrap their arguments in a new argument object and raise one event
 * synchronously on the caller's thread. With no subscriber, ?.Invoke skips the call, and the
 * argument object is never built. The internal notifiers are raised from WSCommand, WSSystem and
 * WSProduct.
 */
using System;
using System.Collections.Generic;
using WSBKernel;

namespace WSBSystem
{
    public enum ViewMode
    {
        BROWSE_MODE = 0,
        /// <summary>
        /// EditVM is another name for 1, so it equals EDIT_MODE in every comparison, and a switch
        /// cannot list both as cases.
        /// </summary>
        EDIT_MODE = 1, EditVM = EDIT_MODE
    }

    public enum EditCmd
    {
        /// <summary>
        /// None is 0, the value a SwitchModeEventArgs.Cmd holds when it is never set.
        /// </summary>
        None = 0,
        NEW,
        COPY,
        EDIT
    }

    public enum CardCollectionArgActions
    {
        /// <summary>
        /// Save is 0, so a CardCollectionChangeEventArgs built without an action already says Save.
        /// </summary>
        Save = 0
    }

    #region Event arguments
    public class EditViewEventArgs : EventArgs
    {
        /// <summary>
        /// Both are untyped; a receiver checks wParam's type before casting, as ImageEdit does with
        /// its member values, and reads lParam according to what wParam says.
        /// </summary>
        public object wParam;
        public object lParam;

        public EditViewEventArgs(object w, object l)
        {
            wParam = w;
            lParam = l;
        }
    }

    public class SwitchModeEventArgs : EventArgs
    {
        /// <summary>
        /// PreVM is whatever WSCommand last stored, so it can equal CurrentVM when the same mode is
        /// switched to again.
        /// </summary>
        public ViewMode PreVM;
        public ViewMode CurrentVM;
        public EditCmd Cmd;
    }

    public class CardEventArgs : EventArgs
    {
        /// <summary>
        /// NotifyCardDeleted always sends a one-card list here.
        /// </summary>
        public List<WSCard> rCardList;
    }

    public class CardSelectChangeEventArgs : EventArgs
    {
        public WSCard rCard;
    }

    public class CardCollectionChangeEventArgs : EventArgs
    {
        public CardCollectionArgActions action;
        public WSCard Card;
    }

    public class CategoryChangeEventArgs : EventArgs
    {
        public WSCategory Category;
    }
    #endregion

    /// <summary>
    /// The events of the system. The edit view's parts talk to each other through the six
    /// message paths; the rest tell of changes to cards, categories, view mode and options.
    /// </summary>
    public class WSEvent
    {
        public delegate void EventPassInEdit(object sender, EditViewEventArgs e);
        public delegate void EventSwitchModeChange(object sender, SwitchModeEventArgs e);
        public delegate void EventCard(object sender, CardEventArgs e);
        public delegate void EventCardSelectedChange(object sender, CardSelectChangeEventArgs e);
        public delegate void EventCardCollectionChange(object sender, CardCollectionChangeEventArgs e);
        public delegate void EventCategoryChange(object sender, CategoryChangeEventArgs e);

        #region Edit view message paths
        /// <summary>
        /// Each path runs one way, between the fields and the toolbar, tag or image part. A handler
        /// must be removed with an equal delegate, as ImageEdit's Unloaded does, or the shared hub
        /// keeps its control alive.
        /// </summary>
        public event EventPassInEdit OnMsgPassFieldtoToolBarofEdit;
        public event EventPassInEdit OnMsgPassFieldtoTagofEdit;
        public event EventPassInEdit OnMsgPassFieldtoImageofEdit;
        public event EventPassInEdit OnMsgPassToolBartoFieldofEdit;
        public event EventPassInEdit OnMsgPassTagtoFieldofEdit;
        public event EventPassInEdit OnMsgPassImagetoFieldofEdit;

        public void NotifyPassEventFieldToToolBarofEdit(object sender, object wParam, object lParam)
        {
            OnMsgPassFieldtoToolBarofEdit?.Invoke(sender, new EditViewEventArgs(wParam, lParam));
        }

        public void NotifyPassEventFieldToTagofEdit(object sender, object wParam, object lParam)
        {
            OnMsgPassFieldtoTagofEdit?.Invoke(sender, new EditViewEventArgs(wParam, lParam));
        }

        public void NotifyPassEventFieldToImageofEdit(object sender, object wParam, object lParam)
        {
            OnMsgPassFieldtoImageofEdit?.Invoke(sender, new EditViewEventArgs(wParam, lParam));
        }

        public void NotifyPassEventToolBarToFieldofEdit(object sender, object wParam, object lParam)
        {
            OnMsgPassToolBartoFieldofEdit?.Invoke(sender, new EditViewEventArgs(wParam, lParam));
        }

        public void NotifyPassEventTagToFieldofEdit(object sender, object wParam, object lParam)
        {
            OnMsgPassTagtoFieldofEdit?.Invoke(sender, new EditViewEventArgs(wParam, lParam));
        }

        public void NotifyPassEventImageToFieldofEdit(object sender, object wParam, object lParam)
        {
            OnMsgPassImagetoFieldofEdit?.Invoke(sender, new EditViewEventArgs(wParam, lParam));
        }
        #endregion

        #region Cards, categories, view mode and options
        public event EventCardSelectedChange OnCardSelectedChange;
        public event EventSwitchModeChange OnViewModeSwitch;
        public event EventCard OnCardDeleted;
        public event EventCardCollectionChange OnCardCollectionChange;
        public event EventCategoryChange OnCategoryChange;
        /// <summary>
        /// Plain EventHandler with EventArgs.Empty: receivers learn only that an option changed and
        /// must read it again, for example from WSProduct.IsFamilyNameFirst.
        /// </summary>
        public event EventHandler OnGeneralOptionModify;

        public void NotifyCardSelectedChange(object sender, WSCard rCard)
        {
            OnCardSelectedChange?.Invoke(sender, new CardSelectChangeEventArgs { rCard = rCard });
        }

        /// <summary>
        /// Called by WSCommand.RunSwitchViewMode after it has stored the new mode.
        /// </summary>
        internal void NotifyViewModeSwitch(object sender, ViewMode preVM, ViewMode currentVM, EditCmd cmd)
        {
            OnViewModeSwitch?.Invoke(sender, new SwitchModeEventArgs { PreVM = preVM, CurrentVM = currentVM, Cmd = cmd });
        }

        internal void NotifyCardDeleted(object sender, WSCard rCard)
        {
            OnCardDeleted?.Invoke(sender, new CardEventArgs { rCardList = new List<WSCard> { rCard } });
        }

        /// <summary>
        /// Raised by WSSystem.AddCard after the card is in the collection, possibly from the UI
        /// thread's queue rather than inside AddCard.
        /// </summary>
        internal void NotifyCardCollectionChange(object sender, CardCollectionArgActions action, WSCard rCard)
        {
            OnCardCollectionChange?.Invoke(sender, new CardCollectionChangeEventArgs { action = action, Card = rCard });
        }

        internal void NotifyCategoryChange(object sender, WSCategory category)
        {
            OnCategoryChange?.Invoke(sender, new CategoryChangeEventArgs { Category = category });
        }

        internal void NotifyGeneralOptionModify(object sender)
        {
            OnGeneralOptionModify?.Invoke(sender, EventArgs.Empty);
        }
        #endregion
    }
}
