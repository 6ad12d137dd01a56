/*
 * Extension methods on TableManager that pick the solitaire entry from its clientParams and
 * gameParams tables through getItemByEnum.
 */
using UnityEngine;

namespace TalsaTo
{
    public static class TableManagerExtension
    {
        public static ClientParams.ClientParamsItem getClientParamsItem(this TableManager tableManager)
        {
            return tableManager.clientParams.getItemByEnum(ClientParams.ClientParamsEnum.solitaire);
        }

        public static GameParams.GameParamsItem getGameParamsItem(this TableManager tableManager)
        {
            return tableManager.gameParams.getItemByEnum(GameParams.GameParamsEnum.solitaire);
        }
    }
}
