/*
 * Declares an observable field, two delegate types, a key event and a time field, but the class
 * has no methods that use them.
 */
using System;
using UnityEngine;

namespace SydaTia.Game
{
    public class TestUniRx : MonoBehaviour
    {
        IObservable<long> m_Observable;
        PrintFunc printFunc;        //声明函数变量；
        System.Array keycodeArray;
        private event KeyEvent keyEvent;        //声明自定义事件；
        private float timeSinceStart;       //声明浮点型变量；

        private delegate bool KeyEvent(KeyCode key);        //声明自定义的委托类型，命名为KeyEvent;

        private delegate void PrintFunc(long args); //声明委托类型；
    }
}
