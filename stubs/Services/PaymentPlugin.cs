// Stand-in for the Android payment plug-in (a Java class reached through AndroidJavaClass; no payment service here):
// GetInstance(objectName) gives a fragment whose payV2 answers on the next frame by sending PayResult to the named
// GameObject: "failed", an unpaid answer. Only a test's own call to AnswerPaid makes it answer paid (the item's id).
using System;
using UnityEngine;

namespace Services
{
    public static class PaymentPlugin
    {
        static bool _paid;

        public static void Register(string className)
        {
            AndroidJavaClass.Register(className, delegate(string method, object[] args)
            {
                if (method != "GetInstance")
                    throw new InvalidOperationException("No Java method " + className + "." + method);
                return new Fragment(className, (string)args[0]);
            });
            _paid = false;
        }

        // For tests only.
        public static void AnswerPaid(bool paid) { _paid = paid; }

        class Fragment : AndroidJavaObject
        {
            readonly string _receiver;

            public Fragment(string className, string receiver) : base(className) { _receiver = receiver; }

            public override void Call(string methodName, params object[] args)
            {
                if (methodName != "payV2")
                {
                    base.Call(methodName, args);
                    return;
                }
                string answer = _paid ? (string)args[0] : "failed";
                Engine.Post(delegate
                {
                    GameObject go = GameObject.Find(_receiver);
                    if (go != null)
                        go.SendMessage("PayResult", answer);
                });
            }
        }
    }
}
