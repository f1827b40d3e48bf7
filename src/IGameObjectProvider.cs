/*
 * Abstract base for components that supply a GameObject to other code through ProvidedGameObject.
 */
using UnityEngine;

public abstract class IGameObjectProvider : MonoBehaviour {
    #region Abstract definitions

    public abstract GameObject ProvidedGameObject { get; }

    #endregion
}
