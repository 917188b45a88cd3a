/*
 * Pooled explosion: BlowUp plays the particles and, four seconds later, asks the map generator to
 * remove it as an obstacle. Push stops that timer and the particles before returning the explosion
 * to the pool, so an early Push cancels the removal.
 */
using System.Collections;
using Assets.Scripts.Game.ObjectPool;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class Explosion : PoolObject
    {
        [SerializeField]
        private ParticleSystem _boomEffect;

        IEnumerator WaitForExplosionFinish()
        {
            yield return new WaitForSeconds(4);
            ProcedureMapGenerator.Instance.RemoveActionableObstacle(this);
        }

        public void BlowUp()
        {
            _boomEffect.Play(true);
            StartCoroutine(WaitForExplosionFinish());
        }

        public override void Push()
        {            
            StopAllCoroutines();
			_boomEffect.Stop();
            base.Push();
        }
    }
}
