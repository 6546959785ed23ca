/*
 * Exposes, via IsLoaded, whether a service has finished loading.
 */
namespace SRF.Service
{
    public interface IAsyncService
    {
        bool IsLoaded { get; }
    } 
}
