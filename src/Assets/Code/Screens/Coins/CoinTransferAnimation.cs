/*
 * Animates pooled coin objects that burst out from the parent's center and then fly to a target
 * position given by a function. Each coin scatters to a random point on a ring and then moves to
 * the target, and returns to the pool when it arrives.
 */
using System;
using Assets.Code.Utils;
using DG.Tweening;
using UnityEngine;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Screens.Coins
{
    public class CoinTransferAnimation
    {
        private readonly GameObjectPool<GameObject> pool;
        private readonly Fn<Vector3> target;

        public CoinTransferAnimation(Transform parent, GameObject coinPrefab, Fn<Vector3> target)
        {
            this.target = target;
            // Coins are made from the prefab, placed under the parent keeping their local values
            // when borrowed, and deactivated when released.
            pool = new GameObjectPool<GameObject>("Coins", create: () => GameObject.Instantiate(coinPrefab),
                preBorrow: binding => { binding.gameObject.transform.SetParent(parent, false); },
                preRelease: binding => binding.gameObject.SetActive(false));
        }

        /// <summary>
        /// With a 2 s duration, coins start 0.8 s apart in total, each scatters for 0.4 s and flies
        /// for 0.8 s; with 15 coins the last starts at about 0.75 s and lands at about 1.95 s,
        /// inside the duration.
        /// </summary>
        public void spawnNewCoins(int amount, Duration duration)
        {
            var scatterTargetTime = duration.seconds / 2.5f;
            var scatterTime = 0.5f * duration.seconds / 2.5f;
            var moveToTargetTime = scatterTargetTime;

            for (var i = 0; i < amount; ++i)
            {
                ASync.WithDelay(i / (float)amount * scatterTargetTime, 
                    () =>
                    {
                        var newCoin = pool.borrow();
                        // A reused coin is still where it landed last time.
                        newCoin.transform.localPosition = Vector3.zero;
                        var target = this.target;
                        var angle = UnityEngine.Random.value * 360f;
                        // The ring runs from 150 to 225 units away from the center.
                        var radius = 150f + UnityEngine.Random.value * 75f;

                    // Scatter from center
                    DOTween.Sequence()
                    .Append(newCoin.transform.DOLocalMove(new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius),
                        scatterTime))
                    // Move to target
                    .Append(newCoin.transform
                            .DOMove(target(), moveToTargetTime)
                            .SetEase(Ease.InQuad))
                    .OnComplete(() =>
                    {
                        pool.release(newCoin);
                    });
                    });
            }
        }
    }
}
