/*
 * Lets MonoBehaviour timed-call methods take a lambda such as () => Refresh() instead of a
 * method-name string, so renaming the method keeps the call in step.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    public static class Extensions
    {
        #region Reflection Extensions

        private static string GetMethodName(Expression<Action> expr)
        {
            // The lambda body must be a direct method call, or this cast throws. Any arguments
            // written in the lambda are ignored, because only the method name is passed on.
            return ((MethodCallExpression)expr.Body).Method.Name;
        }

        public static void Invoke(this MonoBehaviour monoBehaviour, Expression<Action> expr, float time)
        {
            monoBehaviour.Invoke(GetMethodName(expr), time);
        }

        public static bool IsInvoking(this MonoBehaviour monoBehaviour, Expression<Action> expr)
        {
            return monoBehaviour.IsInvoking(GetMethodName(expr));
        }

        public static void CancelInvoke(this MonoBehaviour monoBehaviour, Expression<Action> expr)
        {
            monoBehaviour.CancelInvoke(GetMethodName(expr));
        }

        public static void InvokeRepeating(this MonoBehaviour monoBehaviour, Expression<Action> expr, float time, float repeatRate)
        {
            monoBehaviour.InvokeRepeating(GetMethodName(expr), time, repeatRate);
        }
        #endregion
    }
}
