// Stand-in for the Unity engine: the members the scripts call, Engine.Step, which plays a frame,
// and SendMessage and SetField, which do what physics and the Inspector do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static System.Reflection.BindingFlags;

namespace UnityEngine;

public class SerializeField : Attribute { }

public record struct Vector3(float x, float y, float z);

public static class Time { public static float deltaTime; }

public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

public class Object { public virtual string name { get; set; } }

public class GameObject : Object
{
    internal readonly List<Component> components = new();
    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        if (component is MonoBehaviour behaviour)
        {
            Engine.unstarted.Add(behaviour);
            // Awake is sent even when the GameObject is inactive, unlike Unity, which waits until
            // it is activated.
            behaviour.SendMessage("Awake");
            if (activeSelf) behaviour.SendMessage("OnEnable");
        }
        return component;
    }

    public void SetActive(bool value)
    {
        if (value == activeSelf) return;
        activeSelf = value;
        foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>())
            behaviour.SendMessage(value ? "OnEnable" : "OnDisable");
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }

    public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Calls the method only on this component and does nothing when it is missing, unlike Unity,
    /// which sends to every MonoBehaviour on the GameObject and by default logs an error when none
    /// receives it.
    /// </summary>
    public void SendMessage(string methodName, params object[] args) =>
        GetType().GetMethod(methodName, Instance | Public | NonPublic)?.Invoke(this, args);

    public void SetField(string field, object value) =>
        GetType().GetField(field, Instance | Public | NonPublic).SetValue(this, value);
}

public class Transform : Component { public Vector3 eulerAngles, localScale; }

public class MonoBehaviour : Component
{
    /// <summary>Runs the routine at once up to its first yield; Engine.Step moves it on.</summary>
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext()) Engine.coroutines.Add(routine);
    }
}

public class ParticleSystem : Component
{
    public int emitted;
    public void Emit(int count) => emitted += count;
}

public class AudioSource : Component
{
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class Collider2D : Component { }

public static class Engine
{
    internal static readonly List<MonoBehaviour> unstarted = new();
    internal static readonly List<IEnumerator> coroutines = new();

    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        foreach (MonoBehaviour behaviour in unstarted.Where(b => b.gameObject.activeSelf).ToList())
        {
            unstarted.Remove(behaviour);
            behaviour.SendMessage("Start");
        }
        foreach (IEnumerator routine in coroutines.ToList())
            if (!routine.MoveNext()) coroutines.Remove(routine);
    }
}
