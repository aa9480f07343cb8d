// Stand-in for Unity Gaming Services core: initialization completes at once.
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public class InitializationOptions
    {
        internal string m_EnvironmentName;
    }

    public static class UnityServices
    {
        /// <summary>
        /// The task is already complete and the options are ignored, whereas Unity contacts its
        /// services.
        /// </summary>
        public static Task InitializeAsync(InitializationOptions options = null) { return Task.CompletedTask; }
    }
}

namespace Unity.Services.Core.Environments
{
    public static class EnvironmentsOptionsExtensions
    {
        public static InitializationOptions SetEnvironmentName(this InitializationOptions self, string environmentName)
        {
            self.m_EnvironmentName = environmentName;
            return self;
        }
    }
}
