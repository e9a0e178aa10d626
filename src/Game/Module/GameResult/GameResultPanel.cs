/*
 * Plays a short win or lose banner with DOTween and then destroys its own game object. ShowWin
 * turns on the win group, shrinks its five images to zero, starts a looping spin of the light
 * circle, grows the images in together, holds 1.5 seconds and shrinks them out; ShowLose does the
 * same for its two images, starting them at three times their size. ScaleTween builds every grow
 * and shrink step.
 */
using UnityEngine;
using DG.Tweening;

namespace Game.Module.GameResult{
    public class GameResultPanel : MonoBehaviour, IPanel
    {

        [Header("胜利")]
        public GameObject win;
        public Transform lightCircle;
        public Transform imageRibbon;
        public Transform imageTrophy;
        public Transform imageHalo;
        public Transform winHorn;
        public Transform imageWin;

        [Header("失败")]
        public GameObject lose;
        public Transform loseHorn;
        public Transform imageLose;

        public bool IsOpen { get; set; }

        void Start()
        {
        }

        public void ShowWin()
        {
            win.SetActive(true);
            lose.SetActive(false);
            // Starting from zero lets the grow tweens below bring each image in from nothing.
            SetWinScale(Vector3.zero);

            ///光 旋转
            Sequence seq = DOTween.Sequence();
            Tweener left = lightCircle.DOLocalRotate(new Vector3(0, 0, 180), 3).SetEase(Ease.Linear);
            Tweener right = lightCircle.DOLocalRotate(new Vector3(0, 0, 360), 3).SetEase(Ease.Linear);
            seq.Append(left);
            seq.Append(right);
            // The light circle turns to 180 then 360 degrees and loops until the panel destroys
            // itself, which kills the loop first.
            seq.SetLoops(-1);


            Sequence winSequence = DOTween.Sequence();
            // Join runs a tween alongside the previous one, so all five images grow together; with
            // the longest tween of each step, 0.5 s in and 0.4 s out, plus the 1.5 s hold, the
            // banner lasts about 2.4 s.
            winSequence.Append(ScaleTween(imageRibbon));
            winSequence.Join(ScaleTween(imageTrophy));
            winSequence.Join(ScaleTween(imageHalo));
            winSequence.Join(ScaleTween(imageWin,true,0.5f));
            winSequence.Join(ScaleTween(winHorn));
            winSequence.AppendInterval(1.5f);
            winSequence.Append(ScaleTween(imageRibbon, false, 0.3f));
            winSequence.Join(ScaleTween(imageTrophy,false,0.3f));
            winSequence.Join(ScaleTween(imageHalo,false,0.3f));
            winSequence.Join(ScaleTween(imageWin,false,0.4f));
            winSequence.Join(ScaleTween(winHorn,false,0.3f));
            winSequence.OnComplete(() =>
            {
                seq.Kill();
                DestroySelf();
            });
        }

        public void ShowLose()
        {
            win.SetActive(false);
            lose.SetActive(true);
            // Starting at three times size makes the open tweens to 1 shrink the images into place
            // rather than grow them.
            SetLoseScale(Vector3.one * 3);
            Sequence loseSequence = DOTween.Sequence();
            // Join on an empty sequence starts at time 0, so both images move together; 0.3 s in,
            // 1.5 s hold and 0.3 s out make about 2.1 s.
            loseSequence.Join(ScaleTween(loseHorn, true, 0.3f));
            loseSequence.Join(ScaleTween(imageLose, true, 0.2f));
            loseSequence.AppendInterval(1.5f);
            loseSequence.Append(ScaleTween(loseHorn, false, 0.3f));
            loseSequence.Join(ScaleTween(imageLose, false,0.3f));
            loseSequence.OnComplete(DestroySelf);
        }

        private void SetWinScale(Vector3 _scale)
        {
            imageRibbon.localScale = _scale;
            imageTrophy.localScale = _scale;
            imageHalo.localScale = _scale;
            imageWin.localScale = _scale;
            winHorn.localScale = _scale;
        }

        private void SetLoseScale(Vector3 _scale)
        {
            loseHorn.localScale = _scale;
            imageLose.localScale = _scale;
        }


        /// <summary>
        /// open targets scale 1 with OutBack, which overshoots slightly before settling; closing
        /// targets 0 with InBack, which pulls back slightly first.
        /// </summary>
        private Tweener ScaleTween(Transform _tran, bool open = true, float duration=0.4f)
        {
            float target = 0f;
            Ease ease = Ease.OutBack;
            if (open)
            {
                target = 1f;
                ease = Ease.OutBack;
            }
            else
            {
                target = 0;
                ease = Ease.InBack;
            }
            Tweener tween = _tran.DOScale(target, duration);
            tween.SetEase(ease);
            return tween;
        }

        private void DestroySelf()
        {
            // DestroyImmediate removes the object inside the tween's completion callback rather
            // than at the end of the frame.
            DestroyImmediate(gameObject);
        }

        public void ShowPanel()
        {

        }

        public void HidePanel(bool destroyAfterAnimation = true)
        {
        }




    }
}
