using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using PriteLio.DissasemblerGui;

/// <summary>
/// MonoBehaviour bridge that forwards Unity callbacks to a plain CnBehaviour; the wrapped component
/// gets no Unity messages of its own.
/// </summary>
public class CnComponentProxy : MonoBehaviour
{
    public CnBehaviour cnComponent;
    private bool hasInitialized = false;
    public bool isStatic = false;

    // Cached per type so the steady state is one dictionary lookup.
    private static readonly Dictionary<Type, bool> s_overridesGui =
        new Dictionary<Type, bool>();

    // The GUI type this proxy presents.
    public Enums.GUIType guiType = Enums.GUIType.None;

    // Whether the wrapped component overrides OnGUI. Defaults to true, so a
    // proxy that never went through Initialize() keeps forwarding OnGUI.
    private bool hasGuiOverride = true;

    /// <summary>
    /// Whether <paramref name="t"/>'s <c>OnGUI</c> is a real override. False
    /// exactly when the method resolves to the declaration on
    /// <see cref="CnBehaviour"/> itself.
    /// </summary>
    private static bool OverridesOnGui(Type t)
    {
        bool overrides;
        // A reflection result is computed once per concrete type and reused by every proxy of that
        // type.
        if (s_overridesGui.TryGetValue(t, out overrides))
            return overrides;
        try
        {
            MethodInfo m = t.GetMethod("OnGUI",
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
            // A null lookup counts as an override so that OnGUI is never suppressed by mistake.
            overrides = m == null || m.DeclaringType != typeof(CnBehaviour);
        }
        catch (Exception)
        {
            overrides = true; // reflection failure -> keep OnGUI enabled
        }
        s_overridesGui[t] = overrides;
        return overrides;
    }

    /// <summary>
    /// Call this before the proxy is first enabled if the component uses transform or gameObject in
    /// OnEnable or Start.
    /// </summary>
    public void Initialize(CnBehaviour component)
    {
        this.cnComponent = component;
        // Wire the component to this GameObject so it can reference `transform`
        // and `gameObject` without Unity exceptions.
        this.cnComponent.Initialize(gameObject);

        hasGuiOverride = OverridesOnGui(component.GetType());
    }

    void OnEnable()
    {
        // The first enable is deferred by 0.1 s and also runs Start, so Initialize has time to
        // attach a component; later enables forward at once.
        if (!hasInitialized)
        {
            StartCoroutine(DelayedOnEnableAndStart());
            return;
        }
        cnComponent?.OnEnable();
    }

    private IEnumerator DelayedOnEnableAndStart()
    {
        // A component that is still null after the delay never receives OnEnable or Start through
        // this path.
        yield return new WaitForSeconds(0.1f);
        hasInitialized = true;
        cnComponent?.OnEnable();
        cnComponent?.Start();
    }

    // Cached per-proxy so the hot path never concatenates strings or runs reflection.
    // Format: "upd:ClassName" / "gui:ClassName" / "late:ClassName".
    private string profNameUpd, profNameGui, profNameLate;

    private void EnsureProfNames()
    {
        // Names are built at most once per proxy, so the component must be set before profiling
        // first runs or the names stay "?".
        if (profNameUpd != null) return;
        string n = cnComponent != null ? cnComponent.GetType().Name : "?";
        profNameUpd = "upd:" + n;
        profNameGui = "gui:" + n;
        profNameLate = "late:" + n;
    }

    void Update()
    {
        if (hasInitialized && cnComponent?.Enabled == true)
        {
            if (DongProfiler.Enabled)
            {
                EnsureProfNames();
                // The byte count is the managed heap delta across the call; a collection inside
                // the call can make it negative.
                long before = System.GC.GetTotalMemory(false);
                cnComponent.Update();
                DongProfiler.Charge(profNameUpd, System.GC.GetTotalMemory(false) - before);
            }
            else
            {
                cnComponent.Update();
            }
        }
    }

    void LateUpdate()
    {
        if (hasInitialized && cnComponent?.Enabled == true)
        {
            if (DongProfiler.Enabled)
            {
                EnsureProfNames();
                long before = System.GC.GetTotalMemory(false);
                cnComponent.LateUpdate();
                DongProfiler.Charge(profNameLate, System.GC.GetTotalMemory(false) - before);
            }
            else
            {
                cnComponent.LateUpdate();
            }
        }
    }

    void FixedUpdate()
    {
        // Unlike Update and LateUpdate, FixedUpdate and OnRenderObject are never profiled.
        if (hasInitialized && cnComponent?.Enabled == true)
            cnComponent?.FixedUpdate();
    }

    void OnDisable()
    {
        cnComponent?.OnDisable();
    }

    void OnGUI()
    {
        // The dispatch counters run before the override check, so they count components without an
        // OnGUI override too.
        if (DongProfiler.Enabled)
        {
            DongProfiler.GuiDispatches++;
            DongProfiler.MarkGuiPhase();
            DongProfiler.GuiDispatchEnter();
        }

        // Stop early instead of dispatching into the empty base method.
        if (!hasGuiOverride || !hasInitialized) return;

        if (cnComponent?.Enabled == true)
        {
            if (DongProfiler.Enabled)
            {
                EnsureProfNames();
                long before = System.GC.GetTotalMemory(false);
                cnComponent.OnGUI();
                long after = System.GC.GetTotalMemory(false);
                DongProfiler.Charge(profNameGui, after - before);
                // Exit is reported only on the profiled path that actually called OnGUI, so Enter
                // and Exit are not always paired.
                DongProfiler.GuiDispatchExit(after);
            }
            else
            {
                cnComponent.OnGUI();
            }
        }
    }

    void OnGUIEnable()
    {
        cnComponent?.OnGUIEnable();
    }
    void OnGUIDisable()
    {
        cnComponent?.OnGUIDisable();
    }

    void OnRenderObject()
    {
        if (hasInitialized && cnComponent?.Enabled == true)
            cnComponent?.OnRenderObject();
    }

    /// <summary>
    /// Other component types ignore this message.
    /// </summary>
    void OnDismantleConfirmed()
    {
        // If this is the salvage machine, forward the confirmation to it.
        if (cnComponent is DissasemblerGuiHandler dissProxy)
            dissProxy.OnBreakConfirmed();
    }

    /// <summary>
    /// Receive animation events.
    /// Format: "MethodName|param1|param2|param3"
    /// Example: "SetMotion|looting1_loop|0.15"
    /// param types: string, int, float, bool
    /// </summary>
    public void OnAnimationEvent(AnimationEvent evt)
    {
        string data = evt.data;
        if (string.IsNullOrEmpty(data) || cnComponent == null) return;

        // An entry with no separator calls a method with zero arguments.
        string[] parts = data.Split('|');
        string methodName = parts[0];

        // Parse parameters
        object[] args = new object[parts.Length - 1];
        for (int i = 1; i < parts.Length; i++)
        {
            int intVal;
            float floatVal;
            bool boolVal;

            // Each piece is tried as int, then float, then bool, then kept as a string, so "1"
            // becomes an int even where the target expects a float and Invoke then fails.
            if (int.TryParse(parts[i], out intVal))
                args[i - 1] = intVal;
            else if (float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out floatVal))
                args[i - 1] = floatVal;
            else if (bool.TryParse(parts[i], out boolVal))
                args[i - 1] = boolVal;
            else
                args[i - 1] = parts[i]; // string
        }

        // Find and invoke method
        MethodInfo method = cnComponent.GetType().GetMethod(methodName,
            BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);

        if (method != null)
        {
            try
            {
                // An argument count or type mismatch is caught and logged here, while a missing
                // method is skipped without logging.
                method.Invoke(cnComponent, args);
            }
            catch (System.Exception e)
            {
                Logger.LogError($"Failed to invoke {methodName}: {e.Message}");
            }
        }
    }

    public CnBehaviour GetCnComponent()
    {
        return this.cnComponent;
    }
}
