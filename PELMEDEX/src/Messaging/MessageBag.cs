/*
 * Declares an empty public class with no members or behavior.
 */
namespace PELMEDEX.Messaging {
    public class MessageBag  {
    }
}
