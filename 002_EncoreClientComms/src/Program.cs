using EncoreClientLibrary.Classes;

namespace EncoreClientComms
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the service
        /// </summary>
        static void Main(string[] slArgs)
        {
            EncoreClientServiceBase.SetupDebug(ref slArgs);
            EncoreClientCommsAgent service = new EncoreClientCommsAgent();
            EncoreClientServiceBase.ServiceStarter(slArgs, service);
        }
    }
}
