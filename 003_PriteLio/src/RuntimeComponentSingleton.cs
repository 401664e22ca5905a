/*
 * Lets plain C# objects act like MonoBehaviour scripts by binding each one to a CnComponentProxy
 * component added to a GameObject. CnBehaviour holds the bound GameObject, an enabled flag that
 * raises enable/disable hooks, and empty virtual lifecycle methods. CnComponentManager creates the
 * behaviour, attaches a proxy and passes the behaviour to it. Lookups then go back through the
 * proxies to reach the behaviours.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MonoBehaviour 基类
/// </summary>
public abstract partial class CnBehaviour
{
    #region Variables
    /// <summary>
    /// Both spellings are set together in Initialize and stay null until it runs.
    /// </summary>
    public GameObject GameObject { get; private set; }
    public GameObject gameObject { get; private set; }
    /// <summary>
    /// Returns null instead of throwing when Initialize has not run or was given null.
    /// </summary>
    public Transform Transform { get { return GameObject?.transform; } }
    public Transform transform { get { return GameObject?.transform; } }

    #endregion
    #region Initialize
    /// <summary>
    /// 初始化
    /// </summary>
    public virtual void Initialize(GameObject _gameObject)
    {
        GameObject = _gameObject;
        gameObject = _gameObject;
    }
    #endregion

    /// <summary>
    /// Starts true, so a new instance counts as enabled without OnEnable being raised.
    /// </summary>
    bool isEnabled = true;
    /// <summary>
    /// 是否可用
    /// </summary>
    public bool Enabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            // Hooks fire only on a real change; setting the current value again raises nothing.
            if (isEnabled != value)
            {
                isEnabled = value;
                if (isEnabled)
                {
                    OnEnable();
                }
                else
                {
                    OnDisable();
                }
            }
        }
    }

    // 可用与不可用 事件
    public virtual void OnEnable() { }
    public virtual void OnDisable() { }


    #region Unity's API
    // 生命周期方法
    public virtual void Start() { }
    public virtual void Update() { }

    public virtual void LateUpdate() { }

    public virtual void FixedUpdate() { }

    public virtual void OnGUI() { }

    public virtual void OnGUIEnable() { }

    public virtual void OnGUIDisable() { }

    public virtual void OnRenderObject() { }
    #endregion


}

/// <summary>
/// CN脚本系统
/// </summary>
static public class CnComponentManager
{
    /// <summary>
    /// 添加脚本系统
    /// </summary>
    static public T AddCnComponent<T>(GameObject gameObject, Enums.GUIType guiType = Enums.GUIType.None) where T : CnBehaviour, new()
    {
        T t = new T();

        {
            // Each call adds a new proxy, so one GameObject can carry several behaviours side by
            // side.
            CnComponentProxy proxy = gameObject.AddComponent(typeof(CnComponentProxy)) as CnComponentProxy;
            proxy.guiType = guiType;
            proxy.Initialize(t);

        }

        return t;
    }
    /// <summary>
    /// 获取脚本系统
    /// </summary>
    static public T GetCnComponent<T>(GameObject gameObject) where T : CnBehaviour
    {
        return (gameObject?.GetComponent(typeof(CnComponentProxy)) as CnComponentProxy)?.GetCnComponent() as T;

    }
    /// <summary>
    /// 移除脚本系统
    /// </summary>
    static public void RemoveCnComponent<T>(GameObject gameObject) where T : CnBehaviour
    {
        CnComponentProxy proxy = gameObject.GetComponent(typeof(CnComponentProxy)) as CnComponentProxy;
        // Only the first proxy returned by GetComponent is checked. If its behaviour is not a T,
        // nothing is removed, even when a later proxy holds one.
        if (proxy != null && proxy.GetCnComponent() is T && proxy.GetCnComponent() != null)
        {
            // Unity's Destroy takes effect at the end of the frame, so lookups in the same frame
            // can still find this proxy.
            GameObject.Destroy(proxy);
        }

    }

    /// <summary>
    /// 根据类型获取脚本组件
    /// </summary>
    static public T GetCnComponentInChildren<T>(GameObject gameObject) where T : CnBehaviour
    {
        if (gameObject == null) return null;

        // The true argument includes inactive children, so disabled objects are searched too.
        Component[] comps = gameObject.GetComponentsInChildren(typeof(CnComponentProxy), true);

        foreach (var item in comps)
        {
            CnComponentProxy scProxy = item as CnComponentProxy;
            if (scProxy == null) continue;
            // The first proxy whose behaviour casts to T wins; the order is whatever Unity
            // returns.
            T targetComp = scProxy.GetCnComponent() as T;
            if (targetComp != null)
            {
                return targetComp;
            }
        }

        return null;
    }
    /// <summary>
    /// 根据类型获取一组脚本组件
    /// </summary>
    static public List<T> GetCnComponentsInChildren<T>(GameObject gameObject) where T : CnBehaviour
    {
        List<T> comps = new List<T>();

        if (gameObject == null) return comps;

        Component[] proxies = gameObject.GetComponentsInChildren(typeof(CnComponentProxy), true);

        foreach (var item in proxies)
        {
            CnComponentProxy scProxy = item as CnComponentProxy;
            if (scProxy == null) continue;
            T targetComp = scProxy.GetCnComponent() as T;
            if (targetComp != null)
            {
                comps.Add(targetComp);
            }
        }

        return comps;
    }

    static public T GetCnComponentAt<T>(GameObject gameObject, int index) where T : CnBehaviour
    {
        if (gameObject == null) return null;
        if (index < 0) return null;
        // Only this GameObject is searched, not its children. The index counts matching proxies
        // only: with proxies holding T, another type, and T, index 1 returns the third one.
        Component[] proxies = gameObject.GetComponents(typeof(CnComponentProxy));
        int i = 0;
        foreach (var item in proxies)
        {
            CnComponentProxy scProxy = item as CnComponentProxy;
            if (scProxy == null) continue;
            T targetComp = scProxy.GetCnComponent() as T;
            if (targetComp != null)
            {
                if (i == index)
                {
                    return targetComp;
                }
                else
                {
                    i++;
                }
            }
        }

        // Also reached when the index is at or beyond the number of matches.
        return null;
    }

}
