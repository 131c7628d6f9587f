/*
 * Plays a short effect: a text image zooms and fades in, then an icon animation starts, and after
 * a while both are hidden again.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings
{
    public class BackflipEffectBinding : MonoBehaviour, IMB_Start
    {
        public DOTweenAnimation iconAnim;
        public Image textImage;
        public void Start()
        {
            disableItems();
            // The sequence is built paused and with auto-kill off, so it stays alive and can be
            // replayed through Restart any number of times.
            textTween = DOTween.Sequence().Pause()
                .SetAutoKill(false)
                .AppendCallback(() => textImage.gameObject.SetActive(true))
                .Insert(0f, textImage.transform.DOScale(1f, 0.4f).ChangeStartValue(Vector3.one * 2.5f).SetEase(Ease.InQuint))
                .Insert(0f, textImage.DOFade(1f, 0.4f).ChangeStartValue(new Color(0f, 0f, 0f, 0f)).SetEase(Ease.Linear))
                .InsertCallback(0.4f, () =>
                {
                    iconAnim.gameObject.SetActive(true);
                    iconAnim.tween.Restart(true);
                })
                .InsertCallback(2.5f, disableItems);
        }
        void disableItems()
        {
            iconAnim.gameObject.SetActive(false);
            textImage.gameObject.SetActive(false);
        }

        private Tween textTween;

        /// <summary>
        /// Needs Start to have run first, since textTween is only set there.
        /// </summary>
        public void runAnimations()
        {
            textTween.Restart(true);
        }
    }
}
