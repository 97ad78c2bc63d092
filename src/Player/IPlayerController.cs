using UnityEngine;

namespace Cyvezo.InfiniteRunner.Player
{
    public interface IPlayerController
    {
        /// <summary>
        /// 切换到下一个最近的左，右
        /// 参数：是否向右切换
        /// </summary>
        void ChangeSlot(bool right);

        /// <summary>
        /// 切换到参数的指定位置上
        /// 参数：要切换的位置
        /// </summary>
        void ChangeSlot(SlotPosition targetSlot);

        /// <summary>
        /// 是否正在切换中
        /// </summary>
        bool IsChangingSlot { get; }

        /// <summary>
        /// 将切换到什么位置
        /// </summary>
        SlotPosition TargetSlot { get; }

        /// <summary>
        /// 跳跃
        /// </summary>
        void Jump(bool fromTrigger);

        /// <summary>
        /// 是否正在空中
        /// </summary>
        bool IsInAir { get; }

        /// <summary>
        /// 滑行
        /// </summary>
        void Slide();

        /// <summary>
        /// 是否正在滑行
        /// </summary>
        bool IsSliding { get; }

        /// <summary>
        /// 是否正在斜坡板上
        /// </summary>
        bool IsInSlopePlatform { get; }

        /// <summary>
        /// 是否正在跳跃
        /// </summary>
        bool IsJumping { get; }

        Transform Trans { get; }

        /// <summary>
        /// Height above the ground, taken together with IsInAir for landing.
        /// </summary>
        float HeightToGround { get; }

        Vector3 LocalCenter { get; }

        Renderer Renderer { get; }

        /// <summary>
        /// The current speed after any ratios; the Original values keep the speed before changes.
        /// </summary>
        float ForwardSpeed { get; }

        float HorizontalSpeed { get; }

        /// <summary>
        /// 原定向速度
        /// </summary>
        float OriginalForwardSpeed { get; }

        /// <summary>
        /// 原水平速度
        /// </summary>
        float OriginalHorizontalSpeed { get; }

        //直接加比例
        void AdjustSpeedRatio(float ratio);

        // 用相乘的方式加比例
        void AdjustSpeedPowerRatio(float ratio);

        /// <summary>
        /// Puts the speeds back to the Original values, undoing both kinds of ratio.
        /// </summary>
        void RecoverSpeed();

        /// <summary>
        /// Proxies get the controller's events: die, reset, jump, slide, strafe and landing.
        /// </summary>
        void AddProxy(IPlayerControllerReactionProxy proxy);

        /// <summary>
        /// 移除成功返回true，反之返回false
        /// </summary>
        bool RemoveProxy(IPlayerControllerReactionProxy proxy);
    }
}
