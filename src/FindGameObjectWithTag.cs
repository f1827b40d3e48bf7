/*
 * Provides the first GameObject found with the configured Tag and caches it.
 */
using UnityEngine;

public class FindGameObjectWithTag : IGameObjectProvider {
    #region Setup

    private GameObject providedGameObject;
    public string Tag;

    public override GameObject ProvidedGameObject
    {
        get
        {
            // Unity's overloaded null check is also true for a destroyed object, so the search
            // repeats after the cached object is destroyed or while none is found.
            if (providedGameObject == null)
            {
                providedGameObject = GameObject.FindGameObjectWithTag (Tag);
            }
            return providedGameObject;
        }
    }

    #endregion
}
