/*
 * Pairs a message type name with its count; both can be changed after construction.
 */
namespace GarvoVel
{
    /// <summary>
    /// 新消息：类型与条数
    /// </summary>
    internal class NewMsg
    {
        internal NewMsg(string typeName, int count)
        {
            TypeName = typeName;
            Count = count;
        }

        internal string TypeName { get; set; }

        internal int Count { get; set; }
    }
}
