/*
 * PrepareGame takes a MiniGameProfile and StartGame a listener whose GameFinished receives a bool.
 */
using UnityEngine.Events;

namespace Ixralin.EscotillaInternal
{
    public interface IMiniGame {
        public void PrepareGame(MiniGameProfile profile);
        public void StartGame(IMiniGameListener listener);
    }

    public interface IMiniGameListener {
      	public void GameFinished(bool achieved);
    }
}
