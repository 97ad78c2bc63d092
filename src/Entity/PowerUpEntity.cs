/*
 * Lists the power-up kinds (PowerUpType) and the ways their effects apply (PowerUpOperateType).
 * The two enums are numbered separately, so a shared name such as SuperJump has different values
 * (11 and 0) and does not survive a cast.
 */
using Cyvezo.InfiniteRunner.Player;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.Entity
{
    public enum PowerUpType
    {
        StartBuff_0, StartBuff_1,
        God,
        SuperGod,
        HPReply,
        CoinMultiple_2,
        ExpMultiple_2,
        SpeedMultiple_2,
        ScroeMultiple_2,
        AttackMultiple_2,
        CoinMagnet,
        SuperJump,
        /// <summary>
        /// Has the value 12, the number of real entries before it, so it can bound loops or size
        /// arrays.
        /// </summary>
        _num//结束标记
    }

    public enum PowerUpOperateType
    {
        SuperJump,
        CoinMagnet,

        HPAddtion,
        ScroeAddtion,
        CoinAddtion,
        ApAddtion,
        SuperGod,
        Common,
    }
}
