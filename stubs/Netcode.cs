// Stand-in for Unity's Netcode for GameObjects, written for this project: one host, RPCs run in place.
using System;
using System.Linq;
using UnityEngine;

namespace Unity.Netcode
{
    public class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership;
    }

    public class ClientRpcAttribute : Attribute { }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager Singleton { get; private set; }
        public bool IsListening { get; private set; }
        public bool IsServer => IsListening;
        public ulong LocalClientId => 0;

        public bool StartHost()
        {
            Singleton = this;
            IsListening = true;
            return true;
        }
    }

    public class NetworkObject : MonoBehaviour
    {
        public ulong OwnerClientId { get; private set; }
        public bool IsSpawned { get; private set; }

        public void Spawn() => SpawnWithOwnership(0);

        public void SpawnWithOwnership(ulong clientId)
        {
            (OwnerClientId, IsSpawned) = (clientId, true);
            gameObject.components.OfType<NetworkBehaviour>().ToList().ForEach(b => b.OnNetworkSpawn());
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkManager NetworkManager => NetworkManager.Singleton;
        public bool IsOwner => NetworkManager != null && GetComponent<NetworkObject>()?.OwnerClientId == NetworkManager.LocalClientId;

        public virtual void OnNetworkSpawn() { }
    }

    public struct NetworkObjectReference
    {
        private NetworkObject networkObject;

        public static implicit operator NetworkObjectReference(GameObject gameObject) => gameObject.GetComponent<NetworkObject>() is { IsSpawned: true } spawned
            ? new() { networkObject = spawned } : throw new ArgumentException($"{gameObject} is not spawned");

        public bool TryGet(out NetworkObject networkObject)
        {
            networkObject = this.networkObject;
            return networkObject != null;
        }
    }
}

namespace Unity.Netcode.Components
{
    public class NetworkTransform : NetworkBehaviour
    {
        private Vector3 position;
        private Quaternion rotation;

        public bool CanCommitToTransform => OnIsServerAuthoritative() || IsOwner;

        protected virtual bool OnIsServerAuthoritative() => true;

        public override void OnNetworkSpawn() => Commit();

        // A copy that may commit sends its transform; any other keeps the state it last received.
        private void LateUpdate()
        {
            if (CanCommitToTransform)
            {
                Commit();
            }
            else
            {
                (transform.position, transform.rotation) = (position, rotation);
            }
        }

        private void Commit() => (position, rotation) = (transform.position, transform.rotation);
    }
}
