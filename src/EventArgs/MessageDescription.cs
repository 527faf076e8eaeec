/*
 * Plain property bag naming a message's sender, recipient, title and an ordinal.
 */
using System;

namespace AbyssMatchFever.Engine.EventArgs
{
    public class MessageDescription
    {
        public string To { get; set; }

        public string From { get; set; }

        public string Title { get; set; }

        public int Ordinal { get; set; }
    }
}
