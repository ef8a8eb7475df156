/*
 * Callback signature for bridge events, carrying a message type and its text.
 */
namespace Com.Obberex.FacePay
{
    public delegate void DragonFlyLinkerDelegate(DragonFlyMessageType messageType, string content);
}
