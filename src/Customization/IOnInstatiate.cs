/*
 * Contract with a single OnInstantiate hook method.
 */
namespace Customization
{
    public interface IOnInstatiate
    {
        void OnInstantiate();
    }
}
