/*
 * Fills the two match slots, grid/matchItem_0 and grid/matchItem_1, with the name, persona id and
 * win rate of the first two entries in GameModuleDataManager.allPersons.
 */
using UnityEngine;
using Game.Module.Login;

public class MatchLoading : MonoBehaviour
{
    public MatchItem[] matches;

    private void Start()
    {
        matches = new MatchItem[2];

        for (int i = 0; i < 2; i++)
        {
            matches[i] = transform.Find("grid/matchItem_" + i).GetComponent<MatchItem>();
            var data = Singleton<Game.GameModule.GameModuleDataManager>.Instance.allPersons[i];
            // No games means no rate is shown, which also avoids dividing by zero.
            if (data.gameTime == 0)
            {
                matches[i].SetValue(data.userName, data.userPersonId, null);
            }
            else
            {
                // The cast truncates, so 2 wins out of 3 games shows 66%.
                matches[i].SetValue(data.userName, data.userPersonId, string.Format("胜率：{0}%", (int)(100f * data.winTime / data.gameTime)));
                LogFramework.LogController.Log(this, string.Format("胜场{0} , 总场数{1}", data.winTime, data.gameTime));
            }
        }
    }
}
