using PowerArgs;

namespace EncoreClientCLI
{
    class Program
    {
        /// <summary>
        /// PowerArgs fills EmailSender's properties from args and then calls its Main.
        /// </summary>
        static void Main(string[] args)
        {
            // Invoke using PowerArg command line parser.
            Args.InvokeMain<EmailSender>(args);
        }
    }
}
