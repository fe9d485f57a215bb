/*
 * Fades in or out, each given an integer order and a float alpha factor.
 */
using UnityEngine;

namespace Ixralin
{
    public interface ISimpleFader
    {
        public void FadeIn(int order, float alphaFactor);
        public void FadeOut(int order, float alphaFactor);
    }

}
