/*
 * Holds an error's message, stack trace and code as strings. Every constructor routes through the
 * four-argument one, which stores the code as text.
 */
namespace Scoreoid.Kit
{
    public class SKError    
    {
        /// <summary>
        /// The code also serves as the message: 404 gives Message "404" and ErrorCode "404".
        /// </summary>
        public SKError(int errorCode) : this(errorCode.ToString(), string.Empty, errorCode){
        }

        /// <summary>
        /// Exception and description errors get code "0".
        /// </summary>
        public SKError(System.Exception ex) : this(ex.Message, ex.StackTrace, 0){
        }

        public SKError(string description) : this(description, string.Empty, 0){
        }

        public SKError(string description, string stackTrace, int errorCode){
            Message = description;
            StackTrace = stackTrace;
            ErrorCode = errorCode.ToString();
        }

        public string Message {get; private set;}
        public string StackTrace {get; private set;}
        public string ErrorCode {get; private set;}
    }
}
