using DG.Tweening;
using Qarth;
using UnityEngine;

namespace SydaTia.Game
{
    public class Lion : MonoBehaviour
    {
        [SerializeField] Canvas m_Canvas;

        /// <summary>
        /// Even ids face left, odd face right. Sorting order is taken from the new position.
        /// </summary>
        public void Init(int posid)
        {
            transform.localScale = new Vector3(posid % 2 == 0 ? -1 : 1, 1, 1);
            transform.position = TMonoSingleton<GameCtrl>.S.PathPoints[TDBoothTable.GetData(posid).enterBoothId].position;
            m_Canvas.sortingOrder = (int)(transform.position.y * 10) * -1;
        }
    }
}
