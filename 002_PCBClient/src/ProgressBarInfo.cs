/*
 * Holds an integer Type and a Txt string, without change notification.
 */
using System;

namespace PCB_Client
{
    public class ProgressBarInfo
    {
        public int Type { get; set; }
        public string Txt { get; set; }
    }
}
