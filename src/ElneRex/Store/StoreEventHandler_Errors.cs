using UnityEngine;

namespace ElneRex.Store
{
    public partial class StoreEventHandler
    {
        /// <summary>
        /// An unexpected store error ends the purchase in progress as a failure, as the other
        /// failure handlers do: the purchase lock is released and the wait popup closed.
        /// </summary>
        public void onUnexpectedStoreError( int errorCode )
        {
            Debug.LogWarning( "Unexpected store error: " + errorCode );
            Main.FatStoreManager.ProcessPurchase( false, string.Empty );
        }
    }
}
