/*
 * Animates a flying insect. Show flies it in from the right and then loops it along a fixed curved
 * path. Update mirrors the Normal sprite to face the side the insect is on, and Die swaps to the
 * Die child and drops the insect to world y -10. State is true only between Show and Die.
 */
using UnityEngine;
using DG.Tweening;
using Qarth;

namespace SydaTia.Game
{
    public class MosquitoCtrller:MonoBehaviour
    {
        /// <summary>
        /// Local-space waypoints that the looping CatmullRom path passes through.
        /// </summary>
        private Vector3[] _v3PathPoses = new Vector3[] { new Vector3(-2.6f, -0.6f, 0), new Vector3(2.32f, -0.04f, 0), new Vector3(-2.03f, -1.19f, 0), new Vector3(2.53f, -2.17f, 0), new Vector3(-1.3f, 1.72f, 0) };
        private Vector3 _v3InitPos = new Vector3(5,3,0);

        private Transform _trsDie;
        private Transform _trsNormal;

        private bool _bState;
        public bool State { get { return _bState; } }

        private void Awake()
        {
            this.transform.localPosition = _v3InitPos;
            // The object needs children named Normal and Die; Find returns null when a child is
            // absent.
            _trsNormal = this.transform.Find("Normal");
            _trsDie = this.transform.Find("Die");
        }

        private void Update()
        {
            // A negative local x flips the Normal sprite horizontally.
            if(this.transform.localPosition.x < 0)
            {
                _trsNormal.localScale = new Vector3(-1,1,1);
            }
            else
            {
                _trsNormal.localScale = new Vector3(1, 1, 1);
            }
        }

        public void Show()
        {
            
            // Killing earlier tweens first stops a running path loop or fall before the insect
            // restarts from x 5.
            this.transform.DOKill();
            _trsNormal.gameObject.SetActive(true);
            _trsDie.gameObject.SetActive(false);
            this.transform.localPosition = new Vector3(5, 3, 0);
            this.transform.DOLocalMoveX(1.8f,0.5f).OnComplete(() => {
                // After a 0.5 second move to x 1.8, each pass along the path takes 5 seconds and
                // yoyos forever; SetOptions(true) closes the path.
                this.transform.DOLocalPath(_v3PathPoses, 5, PathType.CatmullRom, PathMode.Full3D).SetLoops(-1, LoopType.Yoyo).SetOptions(true);
            });

            _bState = true;
        }

        public void Die()
        {
            // Die is ignored unless the insect is shown, so it runs at most once per Show.
            if (_bState)
            {
                this.transform.DOKill();
                _trsNormal.gameObject.SetActive(false);
                _trsDie.gameObject.SetActive(true);
                // DOMoveY works in world space, unlike the local moves used in Show.
                this.transform.DOMoveY(-10, 1.5f).OnComplete(() => { _trsDie.gameObject.SetActive(false); });
                _bState = false;
            }
        }

    }

}
