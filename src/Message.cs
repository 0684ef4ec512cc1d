/*
 * Holds the observable text of an action: four strings that raise PropertyChanged when they
 * change. They can be set only through the constructor or a MessageBuilder. Build clears every
 * field and returns a builder whose calls fill fields back in, so each Build chain replaces the
 * whole message rather than patching it.
 */
using Actions.Properties;

namespace Actions
{
    public class Message : NotifyPropertyChanged, IMessage
    {
        private string _title;
        private string _titleShort;
        private string _content;
        private string _details;

        public Message()
        {
        }

        public Message(string title, string titleShort = null, string content = null, string details = null)
        {
            Title = title;
            TitleShort = titleShort;
            // Only the content gets a default; a null title or null details stay null.
            Content = content ?? Resources.PleaseWaitMessage;
            Details = details;
        }

        public MessageBuilder Build()
        {
            return new MessageBuilder(this);
        }

        public string Title
        {
            get
            {
                return _title;
            }
            private set
            {
                Set(ref _title, value);
            }
        }

        public string TitleShort
        {
            get { return _titleShort; }
            private set
            {
                Set(ref _titleShort, value);
            }
        }

        public string Content
        {
            get
            {
                return _content;
            }
            private set
            {
                Set(ref _content, value);
            }
        }

        public string Details
        {
            get
            {
                return _details;
            }
            private set
            {
                Set(ref _details, value);
            }
        }

        public class MessageBuilder
        {
            private readonly Message _message;

            /// <summary>
            /// Clearing here raises PropertyChanged for each field that was not already null.
            /// </summary>
            public MessageBuilder(Message message)
            {
                _message = message;
                _message.Title = null;
                _message.TitleShort = null;
                _message.Content = null;
                _message.Details = null;
            }

            /// <summary>
            /// A non-null title always goes through string.Format, so literal braces must be
            /// doubled even without arguments; e.g. Title("Copying {0}", name) with name "a.txt"
            /// gives "Copying a.txt".
            /// </summary>
            public MessageBuilder Title(string titleFormat, params object[] formatArgs)
            {
                _message.Title = titleFormat == null ? null : string.Format(titleFormat, formatArgs);
                return this;
            }

            /// <summary>
            /// Unlike Title, the short title, content and details are stored as given, without
            /// formatting.
            /// </summary>
            public MessageBuilder TitleShort(string titleShort)
            {
                _message.TitleShort = titleShort;
                return this;
            }

            public MessageBuilder Content(string content)
            {
                _message.Content = content;
                return this;
            }

            public MessageBuilder Details(string details)
            {
                _message.Details = details;
                return this;
            }
        }
    }
}
