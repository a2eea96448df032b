// Stand-in for PUN classic's PhotonView, RPC dispatch and component types (Photon servers not available here).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}

public class PhotonMessageInfo
{
    public PhotonPlayer sender;

    internal PhotonMessageInfo(PhotonPlayer sender)
    {
        this.sender = sender;
    }
}

public class PhotonStream
{
    readonly List<object> data = new List<object>();
    int next;

    internal PhotonStream(bool write)
    {
        isWriting = write;
    }

    public bool isWriting { get; private set; }

    /// <summary>
    /// This stub adds the value in either mode and ReceiveNext reads in either mode; PUN logs an
    /// error and refuses writes to a reading stream, and reads from a writing stream.
    /// </summary>
    public void SendNext(object obj)
    {
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        return data[next++];
    }
}

public class PhotonTransformView : Photon.MonoBehaviour
{
}

public class PhotonView : Photon.MonoBehaviour
{
    internal int viewID;
    public int instantiationId;
    internal int ownerId;
    public object[] instantiationData { get; set; }

    // Views of scene objects (owner id 0) belong to the room: the MasterClient controls them.
    public PhotonPlayer owner { get { return ownerId != 0 && ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null; } }
    public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; } }

    internal void SetIds(int id, int owner, int instantiation, object[] data)
    {
        viewID = id;
        ownerId = owner;
        instantiationId = instantiation;
        instantiationData = data;
    }

    /// <summary>
    /// Only the local call is made: nothing is sent to other players, so Others and OthersBuffered
    /// do nothing and MasterClient runs only on the MasterClient itself, whereas PUN sends the RPC
    /// to those targets over the network.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.CanSendRpc(methodName))
            return;
        PhotonMessageInfo info = new PhotonMessageInfo(PhotonNetwork.player);
        if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered
            || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient))
            Execute(methodName, parameters, info);
        else if (target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer)
            PhotonNetwork.Later(delegate
            {
                if (this != null)
                    Execute(methodName, parameters, info);
            });
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (PhotonNetwork.CanSendRpc(methodName) && targetPlayer == PhotonNetwork.player)
            Execute(methodName, parameters, new PhotonMessageInfo(PhotonNetwork.player));
    }

    // Calls every [RPC] method of that name on the GameObject's behaviours, an overridden one once.
    void Execute(string methodName, object[] args, PhotonMessageInfo info)
    {
        args = args ?? new object[0];
        int called = 0;
        foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
            for (Type t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || !seen.Add(m.GetBaseDefinition()) || !Attribute.IsDefined(m, typeof(RPC)))
                        continue;
                    object[] callArgs = Match(m.GetParameters(), args, info);
                    if (callArgs == null)
                        continue;
                    called++;
                    try
                    {
                        m.Invoke(mb, callArgs);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
        }
        if (called == 0)
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with [RPC] that takes these " + args.Length + " argument(s).");
    }

    static object[] Match(ParameterInfo[] ps, object[] args, PhotonMessageInfo info)
    {
        bool withInfo = ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo);
        if (ps.Length != args.Length && !withInfo)
            return null;
        for (int i = 0; i < args.Length; i++)
        {
            Type p = ps[i].ParameterType;
            if (args[i] == null ? p.IsValueType : !p.IsInstanceOfType(args[i]))
                return null;
        }
        if (!withInfo)
            return args;
        object[] callArgs = new object[ps.Length];
        args.CopyTo(callArgs, 0);
        callArgs[args.Length] = info;
        return callArgs;
    }
}
