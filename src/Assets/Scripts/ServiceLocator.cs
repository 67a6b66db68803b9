using System;
using System.Collections.Generic;

/// <summary>
/// Реестр сервисов сцены. Компоненты регистрируют себя в Awake
/// (ServiceLocator.Instance.RegisterService(this)) и снимаются в OnDestroy.
/// На один тип — один сервис: повторная регистрация заменяет прежний.
/// </summary>
public class ServiceLocator
{
    public static ServiceLocator Instance { get; } = new ServiceLocator();

    private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

    public void RegisterService<T>(T service) where T : class
    {
        _services[typeof(T)] = service;
    }

    /// <summary>Возвращает сервис типа T или null, если он не зарегистрирован.</summary>
    public T GetService<T>() where T : class
    {
        return _services.TryGetValue(typeof(T), out object service) ? (T)service : null;
    }

    public void UnregisterService<T>() where T : class
    {
        _services.Remove(typeof(T));
    }
}
