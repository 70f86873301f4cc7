/*
 * Event data carrying a GuiState, an integer Id and an EventSubmitter.
 */
using System;

namespace gui.Model
{
    class GuiStateEventArgs : EventArgs
    {
        public GuiState State { get; set; }
        public int Id { get; set; }
        public EventSubmitter EventSubmitter { get; set; }
    }
}
