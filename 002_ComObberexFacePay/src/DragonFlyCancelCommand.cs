/*
 * Represents a cancel command and records in PhysicalCancel which kind of cancel it is.
 */
namespace Com.Obberex.FacePay
{
    public class DragonFlyCancelCommand : DragonFlyCommand
    {
        /// <summary>
        /// A non-physical cancel is sent with type TINY_APP instead of CANCEL.
        /// </summary>
        public DragonFlyCancelCommand(bool physicalCancel = true) : base(physicalCancel ? DragonFlyMessageType.CANCEL : DragonFlyMessageType.TINY_APP)
        {

            PhysicalCancel = physicalCancel;
        }
        /// <summary>
        /// 物理取消 or 应用取消
        /// </summary>
        public bool PhysicalCancel { get; }
    }
}
