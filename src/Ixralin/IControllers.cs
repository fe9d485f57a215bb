/*
 * Declares a float x getter, reused by other interfaces, and a spawn callback taking Data.
 */
using UnityEngine;
using Ixralin;

namespace Ixralin
{
    public interface IGetX
    {
        public float GetX();
    }

    public interface ISpawneable
    {
        public void OnSpawned(Gamekit2D.Data data);
    }

}
