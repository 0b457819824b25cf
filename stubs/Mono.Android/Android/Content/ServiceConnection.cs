// Stand-in for Android's started and bound services (Mono.Android): IServiceConnection, the Bind
// flags, and the device's running services behind Context.StartService / BindService /
// UnbindService / StopService. A service is created once; the connection is told on the UI loop,
// as on a phone.
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public interface IServiceConnection : Runtime.IJavaObject
    {
        void OnServiceConnected(ComponentName name, IBinder service);

        void OnServiceDisconnected(ComponentName name);
    }

    [Flags]
    public enum Bind
    {
        None = 0,
        AutoCreate = 1,
        DebugUnbind = 2,
        NotForeground = 4,
        AboveClient = 8,
        AllowOomManagement = 16,
        WaivePriority = 32,
        Important = 64,
    }

    internal static class RunningServices
    {
        private static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
        private static readonly Dictionary<IServiceConnection, Type> Connections = new Dictionary<IServiceConnection, Type>();
        private static int startId;

        private static Service Find(Intent intent, bool create)
        {
            var type = intent.Component?.Type ?? throw new ArgumentException("The intent names no service class.");
            lock (Services)
            {
                if (Services.TryGetValue(type, out var running) || !create)
                    return running;
                var service = (Service)Activator.CreateInstance(type, true);
                Services[type] = service;
                service.OnCreate();
                return service;
            }
        }

        public static ComponentName Start(Intent intent)
        {
            Find(intent, true).OnStartCommand(intent, 0, ++startId);
            return intent.Component;
        }

        public static bool Bind(Intent intent, IServiceConnection connection, Bind flags)
        {
            var service = Find(intent, (flags & Content.Bind.AutoCreate) != 0);
            if (service == null)
                return false;
            var binder = service.OnBind(intent);
            Connections[connection] = intent.Component.Type;
            DeviceShell.Device.Post(() =>
            {
                if (Connections.ContainsKey(connection))
                    connection.OnServiceConnected(intent.Component, binder);
            });
            return true;
        }

        /// <summary>
        /// This only forgets the connection: OnUnbind is never called and a service created by
        /// binding keeps running. Android unbinds and destroys a service that nothing keeps alive.
        /// Stop, likewise, destroys a service even while clients are bound.
        /// </summary>
        public static void Unbind(IServiceConnection connection) => Connections.Remove(connection);

        public static bool Stop(Intent intent)
        {
            var service = Find(intent, false);
            if (service == null)
                return false;
            lock (Services)
                Services.Remove(intent.Component.Type);
            service.OnDestroy();
            return true;
        }
    }
}
