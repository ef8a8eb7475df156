namespace Com.Obberex.FacePay
{
    /// <summary>
    /// Values are numbered explicitly. UNDEFINED is 0, so it is also the default for any command
    /// whose type was never set.
    /// </summary>
    public enum DragonFlyMessageType
    {
        /**
         * 飞HAW 传过来的的未知命令字 解析错误
         */
        UNDEFINED = 0,
        /**
         * 智能刷脸支付命令
         */
        PAY = 1,
        /**
         * 取消命令
         */
        CANCEL = 2,
        /**
         * 设置命令
         */
        SETTINGS = 3,
        /**
         * 条码/失败/取消
         */
        BAR_CODE = 4,
        /**
         * 智能刷脸交易发起扫码
         */
        SCAN = 5,
        /**
         * 小程序命令
         */
        TINY_APP = 6,
        /**
         * 端口链接错误 重试空灵桥 使用键盘模拟
         */
        SERIAL_PORT_ERROR = 7
    }

}
