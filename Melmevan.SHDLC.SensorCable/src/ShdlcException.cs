using System;

namespace Melmevan.SHDLC
{
    /// <summary>
    /// A failed SHDLC exchange. For a reply with an error state the message reads
    /// "SHDLC error &lt;state&gt;: ...".
    /// </summary>
    public class ShdlcException : Exception
    {
        public ShdlcException(string aMessage)
            : base(aMessage)
        {
        }
    }
}
