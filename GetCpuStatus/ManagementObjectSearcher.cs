/*
 * Placeholder class with only an empty public constructor.
 */
namespace GetCpuStatus
{
    class ManagementObjectSearcher
    {
        public ManagementObjectSearcher()
        {
        }
    }
}
