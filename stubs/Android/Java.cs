// Stand-in for the Java classes that 003_CyvaLioDroid calls: files, and an Android key store that
// keeps its keys in memory.
using System;
using System.Collections.Generic;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public virtual void Dispose()
        {
        }
    }

    public interface ICharSequence
    {
    }

    /// <summary>
    /// A Java string passed to a callback.
    /// </summary>
    internal sealed class CharSequence : ICharSequence
    {
        readonly string _value;

        public CharSequence(string value)
        {
            _value = value;
        }

        public override string ToString() => _value;
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}

namespace Java.Security.Spec
{
    public interface IAlgorithmParameterSpec
    {
    }
}

namespace Java.Security.Cert
{
    // The app imports this namespace without naming a type from it; across assemblies a namespace
    // exists only when a type stands in it.
    internal static class Namespace
    {
    }
}

namespace Java.Security
{
    public interface IKey
    {
    }

    public interface ILoadStoreParameter
    {
    }

    /// <summary>
    /// The "AndroidKeyStore": the keys the app generated, by alias, for as long as the process
    /// lives.
    /// </summary>
    public class KeyStore
    {
        internal static readonly Dictionary<string, IKey> Keys = new Dictionary<string, IKey>();

        public static KeyStore GetInstance(string type) => new KeyStore();

        public void Load(ILoadStoreParameter parameter)
        {
        }

        public bool IsKeyEntry(string alias)
        {
            lock (Keys)
            {
                return Keys.ContainsKey(alias);
            }
        }

        public IKey GetKey(string alias, char[] password)
        {
            lock (Keys)
            {
                return Keys.TryGetValue(alias, out var key) ? key : null;
            }
        }

        public void DeleteEntry(string alias)
        {
            lock (Keys)
            {
                Keys.Remove(alias);
            }
        }
    }
}

namespace Javax.Crypto
{
    using Java.Security;
    using Java.Security.Spec;

    public enum CipherMode
    {
        EncryptMode = 1,
        DecryptMode = 2,
        WrapMode = 3
    }

    /// <summary>
    /// A secret key of random bytes.
    /// </summary>
    class SecretKey : IKey
    {
        public byte[] Bytes { get; } = Guid.NewGuid().ToByteArray();
    }

    public class Cipher
    {
        Cipher(string transformation)
        {
            Transformation = transformation;
        }

        public string Transformation { get; }

        public IKey Key { get; private set; }

        public static Cipher GetInstance(string transformation) => new Cipher(transformation);

        public void Init(CipherMode mode, IKey key)
        {
            Key = key ?? throw new ArgumentNullException(nameof(key));
        }
    }

    /// <summary>
    /// Generates a key into the key store under the alias of its parameters.
    /// </summary>
    public class KeyGenerator
    {
        string _alias;

        public static KeyGenerator GetInstance(string algorithm, string provider) => new KeyGenerator();

        public void Init(IAlgorithmParameterSpec spec)
        {
            _alias = ((Android.Security.Keystore.KeyGenParameterSpec)spec).Alias;
        }

        public IKey GenerateKey()
        {
            var key = new SecretKey();
            lock (KeyStore.Keys)
            {
                KeyStore.Keys[_alias] = key;
            }
            return key;
        }
    }
}
