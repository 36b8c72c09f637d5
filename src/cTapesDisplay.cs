/*
 * Shows the Locker Keys balance as a row of icons and plays a particle effect for each slot gained
 * or lost. Static helpers read or change that balance through cFatStoreManager and keep grants
 * within 0 to 3. The helpers use the literal currency_lcoker_keys, which must stay equal to
 * FatStore.LOCKER_KEYS_CURRENCY_ITEM_ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class cTapesDisplay : MonoBehaviour
{
    public GameObject[] m_Icons;
    public ParticleSystem[] m_Effects;
    public Animation m_Animation;

    /// <summary>
    /// The count shown at the last Refresh, used to find which slots changed.
    /// </summary>
    private int m_CurrentAmount;
    public bool m_NoEffect = false;

    private void OnEnable()
    {
        // Syncs silently on enable, so coming back to the screen plays no gain or loss effects.
        Refresh(false);

        if( m_Animation )
        {
            m_Animation.Play( "KeyDisplayOn" );
        }
    }

    public void Refresh( bool showEffect = true )
    {
        int oldVal = m_CurrentAmount;

        // Without a manager the stored count is kept, so the icons are redrawn unchanged and no
        // effect plays.
        if( Main.FatStoreManager != null )
        {
            m_CurrentAmount = GetLockerKeysCollected();
        }

        int numIcons = m_Icons.Length;
        for( int i = 0; i < numIcons; ++i )
        {
            // Icon i is on while the count is above i. For example, with 2 keys icons 0 and 1 are
            // on and the rest are off.
            m_Icons[i].SetActive( m_CurrentAmount > i );
        }

        if( oldVal != m_CurrentAmount )
        {
            if( showEffect && m_NoEffect == false )
            {
                int from    = 0;
                int to      = 0;
                // Gains and losses both play the effects for the slots in between. Going from 1 to
                // 3 or from 3 to 1 sets from = 1 and to = 3, so effects 1 and 2 play.
                if( oldVal > m_CurrentAmount )
                {
                    from    = m_CurrentAmount;
                    to      = oldVal;
                }
                else
                {
                    from    = oldVal;
                    to      = m_CurrentAmount;
                }

                from    = Mathf.Min( from, m_Effects.Length );
                // Clamping both ends to the effect count keeps the loop inside m_Effects when the
                // balance is higher than the number of effects.
                to      = Mathf.Min( to, m_Effects.Length );

                for( int i = from; i < to; ++i )
                {
                    ShowEffect( i );
                }
            }
        }
    }

    public void ShowEffect( int key )
    {
        m_Effects[key].Play();
    }

    public int IconActiveCount()
    {
        int iconCount = m_Icons.Length;
        int activeCount = 0;
        for( int i = 0; i < iconCount; ++i )
        {
            if( m_Icons[i].activeSelf )
                activeCount++;
        }

        return activeCount;
    }

    public int IconInactiveCount()
    {
        return m_Icons.Length - this.IconActiveCount();
    }

    public void SetNoEffect( bool noEffect )
    {
        m_NoEffect = noEffect;
    }

    public static int GetLockerKeysCollected()
    {
        // Reads the balance through the manager, so it needs Main.FatStoreManager to be set,
        // unlike Refresh.
        return( Main.FatStoreManager.GetItemBalance( "currency_lcoker_keys" ) );
    }

    public static void IncreaseLockerKeysCollected( string reason, int nAmount = 1, bool bSilent = false )
    {
        int val = Main.FatStoreManager.GetItemBalance( "currency_lcoker_keys" );

        // With 2 keys and nAmount 5, freeSpace is 1, so one key is given. With 3 or more keys the
        // amount is 0 and nothing is given.
        int freeSpace = ( 3 - val );    // Can't have more than 3 keys
        nAmount = Mathf.Min( nAmount, freeSpace );
        nAmount = Mathf.Clamp( nAmount, 0, 3 );

        if( val < 3 && nAmount > 0 )
        {
            Main.FatStoreManager.GiveItemForFree( "currency_lcoker_keys", nAmount, reason, bSilent );
        }
    }


    public static void DecreaseLockerKeysCollected( string reason, int nAmount = 1, bool bSilent = false )
    {
        int val = Main.FatStoreManager.GetItemBalance( "currency_lcoker_keys" );

        if( val > 0 )
        {
            // Removes exactly one key whenever the balance is above zero.
            Main.FatStoreManager.TakeItem( "currency_lcoker_keys", 1, "Locker key removed (locker key insert)" );
        }
    }

    public static void ResetLockerKeysCollected( string reason, bool bSilent = false )
    {
        // Brings the balance to zero from either side: a positive balance is taken and a negative
        // one is given back.
        int val = Main.FatStoreManager.GetItemBalance( "currency_lcoker_keys" );

        if( val > 0 )
        {
            Main.FatStoreManager.TakeItem( "currency_lcoker_keys", val, reason );
        }
        else if( val < 0 )
        {
            Main.FatStoreManager.GiveItemForFree( "currency_lcoker_keys", Mathf.Abs(val), reason, bSilent );
        }
    }

    public static void SetLockerKeysCollected( string reason, int nNewAmount, bool bSilent = false )
    {
        // The target is clamped first. With 1 key, a request for 5 becomes 3 and two keys are
        // given. A request for 0 takes the whole balance.
        nNewAmount = Mathf.Clamp( nNewAmount, 0, 3 );

        int oldVal = Main.FatStoreManager.GetItemBalance( "currency_lcoker_keys" );

        if( nNewAmount > oldVal )
        {
            int diff = nNewAmount - oldVal;
            Main.FatStoreManager.GiveItemForFree( "currency_lcoker_keys", diff, reason, bSilent );
        }
        else if( nNewAmount < oldVal )
        {
            int diff = oldVal - nNewAmount;
            Main.FatStoreManager.TakeItem( "currency_lcoker_keys", diff, reason );
        }
    }
}
