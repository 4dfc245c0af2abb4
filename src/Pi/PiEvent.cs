/*
 * Read-only event record with a name plus optional sender and arguments. The name-only constructor
 * leaves Sender and Args null, and G routes events to handlers by Name.
 */
namespace Pi
{
    public class PiEvent
    {
        private string _name;
        private object _args;
        private object _sender;
        public PiEvent(string name, object sender, object args)
        {
            _name = name;
            _sender = sender;
            _args = args;
        }

        public PiEvent(string name)
        {
            _name = name;
        }

        public string Name { get { return _name; } }
        public object Args { get { return _args; } }
        public object Sender { get { return _sender; } }
    }
}
