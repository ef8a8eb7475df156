/*
 * Builds commands for callers. Cancel and Settings return shared static instances, while Pay and
 * TinyApp build a new command on every call with the given text as its content.
 */
namespace Com.Obberex.FacePay
{
    public sealed class DragonFlyCommandFactory
    {
        /// <summary>
        /// These instances are shared by every caller, so setting Content on one returned by Cancel
        /// or Settings changes it for everyone.
        /// </summary>
        private static DragonFlyCommand PHYSICAL_CANCEL = new DragonFlyCancelCommand();

        private static DragonFlyCommand APPLICATION_CANCEL = new DragonFlyCancelCommand(false);
        private static DragonFlyCommand SCAN = new DragonFlyCommand(DragonFlyMessageType.SCAN);
        private static DragonFlyCommand SETTINGS = new DragonFlyCommand(DragonFlyMessageType.SETTINGS);

        /** 构建支付命令字 */
        public static DragonFlyCommand Pay(string amount)
        {
            // The amount is stored exactly as given, with no format or range check here.
            return new DragonFlyCommand(DragonFlyMessageType.PAY)
            {
                Content = amount
            };
        }

        /** 构建取消命令字 */
        public static DragonFlyCommand Cancel(bool physical_cancel)
        {
            // true gives the CANCEL-type instance and false gives the TINY_APP-type instance.
            if (physical_cancel)
            {
                return PHYSICAL_CANCEL;
            }
            else
            {
                return APPLICATION_CANCEL;
            }
        }

        /** 构建取消命令字 */
        public static DragonFlyCommand Cancel()
        {
            // Same result as Cancel(true).
            return PHYSICAL_CANCEL;
        }


        /** 构建设置命令字 */
        public static DragonFlyCommand Settings()
        {
            return SETTINGS;
        }


        /** 构建小程序命令字 */
        public static DragonFlyCommand TinyApp(string content)
        {
            return new DragonFlyCommand(DragonFlyMessageType.TINY_APP)
            {
                Content = content
            };
        }
    }
}
