namespace WSBSystem
{
    /// <summary>
    /// The program's commands; switching the view mode tells every part the mode it comes from.
    /// </summary>
    public class WSCommand
    {
        private readonly WSEvent m_Event;
        private ViewMode m_CurrentVM = ViewMode.BROWSE_MODE;

        internal WSCommand(WSEvent rEvent)
        {
            m_Event = rEvent;
        }

        public void RunSwitchViewMode(ViewMode mode, EditCmd cmd)
        {
            ViewMode preVM = m_CurrentVM;
            m_CurrentVM = mode;
            m_Event.NotifyViewModeSwitch(this, preVM, mode, cmd);
        }
    }
}
