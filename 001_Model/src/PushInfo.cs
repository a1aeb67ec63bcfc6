/*
 * Push payload shapes: a message with extras holding a char type and an id, and a notification
 * that adds a title.
 */
namespace Model
{
    public class PushExtras
    {
        public char type;
        public string id;
    }

    public class PushMessage
    {
        public string message;
        //Json对象
        public PushExtras extras;
    }

    public class PushNotification : PushMessage
    {
        public string title;
    }
}
