/*
 * Enumerates two action kinds named after Unity's Update and LateUpdate frame callbacks.
 */
using Framework.GameCore;
using UnityEngine;

namespace ClientFramework.App
{
    public enum ActionType
    {
        Update,
        LateUpdate
    }
}
