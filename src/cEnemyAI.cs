/*
 * A defender on the field. While it is active it is on the game mode manager's list of enemies
 * the player has to get past.
 */
using UnityEngine;

public class cEnemyAI : MonoBehaviour
{
    void OnEnable()
    {
        Main.GameModeManager.RegisterEnemy(this);
    }

    void OnDisable()
    {
        Main.GameModeManager.RemoveAIFromToDodgeList(this);
    }
}
