/*
 * Carries an operator request raised through the prober's OperatorRequest event. It holds a
 * description of the required action, an attempt count and two flags the handler can change. A new
 * instance with no setter calls allows operator help, counts one attempt and requests
 * cancellation.
 */
using System;
using System.Diagnostics.Contracts;

namespace DeviceDriverRoles
{
    public delegate void OperatorInteractionRequiredDelegate(object sender, OperatorInteractionRequiredEventArgs aEventArgs);

    public class OperatorInteractionRequiredEventArgs : EventArgs
    {
        
        private bool _AllowOperatorToHelp = true;
        public bool AllowOperatorToHelp
        {
            get { return _AllowOperatorToHelp; }
            set { _AllowOperatorToHelp = value; }
        }

        private string _RequiredOperatorAction;
        public string RequiredOperatorAction
        {
            get { return _RequiredOperatorAction; }
            set { _RequiredOperatorAction = value; }
        }
        
        
        private int _NumberOfOperationAttempts = 1;
        public int NumberOfOperationAttempts
        {
            get { return _NumberOfOperationAttempts; }
            set { _NumberOfOperationAttempts = value; }
        }


        /// <summary>
        /// Defaults to true, so cancellation stays requested unless a handler sets this to false.
        /// </summary>
        private bool _DoCancelOperation = true;
        public bool DoCancelOperation
        {
            get { return _DoCancelOperation; }
            set { _DoCancelOperation = value; }
        }


        /// <summary>
        /// The attempt count keeps its default of 1 with this constructor.
        /// </summary>
        public OperatorInteractionRequiredEventArgs(string aReqInteractionDescription)
        {
            RequiredOperatorAction = aReqInteractionDescription;
        }


        public OperatorInteractionRequiredEventArgs(string aReqInteractionDescription, int aNumberOfOperationAttempts)
        {
            RequiredOperatorAction = aReqInteractionDescription;
            NumberOfOperationAttempts = aNumberOfOperationAttempts;
        }
       
        
    }
}
