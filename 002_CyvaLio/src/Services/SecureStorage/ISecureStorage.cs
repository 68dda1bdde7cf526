/*
 * String key-value store; Set and Remove report their outcome as a bool, and Get returns a string.
 */
namespace CyvaLio.Services.SecureStorage
{
    public interface ISecureStorage
    {
        bool Set(string key, string value);
        string Get(string key);
        bool Remove(string key);
    }
}
