using System;
using System.Collections.Generic;

namespace Pi
{
    /// <summary>
    /// Services by the type they are registered under.
    /// </summary>
    public class PiServiceContainer
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public void AddService(Type type, object service)
        {
            _services[type] = service;
        }

        public T GetService<T>()
        {
            object service;
            return _services.TryGetValue(typeof(T), out service) ? (T)service : default(T);
        }
    }

    public class PiProfiler
    {
    }

    public delegate void PiEventHandler(PiEvent e);

    public interface IAudio
    {
        bool IsMusicMuted { get; }
        bool IsMuted { get; }
        bool IsSFXMuted { get; }
        bool Mute();
        bool Mute(bool toggle);
        bool MuteMusic();
        bool MuteMusic(bool toggle);
        bool MuteSFX();
        bool MuteSFX(bool toggle);
    }

    public interface IAppStoreTool
    {
        string GetAppUrl();
    }
}

namespace Pi.Serialization
{
    public interface ISerializer
    {
    }

    public enum StorageLocation
    {
        Preference,
        File
    }
}
