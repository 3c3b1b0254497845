/*
 * Prefixes each log message with the calling thread's managed ID before writing it.
 */
using UnityEngine;
using System.Threading;

public static class CLogManager
{
    /**  스레드별로 나눠서 정리해 준다.
    */
    public static void log(string format)
    {
        Debug.Log(string.Format("[{0}] {1}", Thread.CurrentThread.ManagedThreadId, format));
    }
}
