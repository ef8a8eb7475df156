/*
 * Holds a message type and a text content that travel together as one command.
 */
namespace Com.Obberex.FacePay
{
    public class DragonFlyCommand   
    {


        public virtual string Content { get; set; } = string.Empty;

        /// <summary>
        /// MessageType keeps its default here, UNDEFINED.
        /// </summary>
        public DragonFlyCommand(string content)
        {
            Content = content;
        }

        /// <summary>
        /// Content stays empty unless it is set later, as the factory does with object
        /// initializers.
        /// </summary>
        public DragonFlyCommand(DragonFlyMessageType messageType)
        {
            this.MessageType = messageType;
        }

        /// <summary>
        /// messageType 用于解析命令
        /// </summary>
        public DragonFlyMessageType MessageType { get; }
    }
}
