// Stand-in for the ootii message dispatcher: only the namespace com.ootii.Messages, which BallisticsMiniGame names in a using.
namespace com.ootii.Messages
{
    internal class MessagesNamespace
    {
    }
}
