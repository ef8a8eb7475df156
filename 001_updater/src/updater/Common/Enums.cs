/*
 * Declares the update method and the config key as enums, each with a single member.
 */
namespace updater.Common
{
    /// <summary>
    /// 更新方式
    /// </summary>
    public enum UpdateWay
    {
        OSS = 0
    }

    public enum ConfigKey
    {
        OSSAddress = 0
    }
}
