namespace Com.Obberex.FacePay
{
    /// <summary>
    /// One link to the terminal: starting and stopping it, sending commands, choosing which devices
    /// to detect, and reporting events.
    /// </summary>
    public interface IDragonFlyLinkBridge
    {
        /// <summary>
        /// 启动空灵桥
        /// </summary>
        void StartDragonflyLinkerDaemon();

        /// <summary>
        /// 停止空灵桥
        /// </summary>
        void StopDragonflyLinkerDaemon();

        /// <summary>
        /// 智能发送命令
        /// </summary>
        void SmartSendTinyCommand(DragonFlyCommand command);

        /// <summary>
        /// 开启/关闭自动扫描USB串口链接
        /// </summary>
        void EnableDetectUsbSerial(bool enable);


        /// <summary>
        /// 开启/关闭自动扫描键盘
        /// </summary>
        void EnableDetectUsbHidKeyboard(bool enable);

        /// <summary>
        /// 扫描设备key字段匹配，默认包含‘CP210’字符
        /// </summary>
        /// <param name="pattern"></param>
        void SetSerialPortPattern(string pattern);


        /// <summary>
        /// 空灵桥事件回调
        /// </summary>
        event DragonFlyLinkerDelegate DragonFlyLinkerEvent;
    }
}
