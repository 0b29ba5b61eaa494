// Stand-in for UnityEngine.AndroidJavaObject, AndroidJavaClass and WWWForm (Unity engine). There is
// no Android here: static Java calls are recorded in AndroidJavaObject.StaticCalls for tests to read.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One recorded static Java call.</summary>
    public class AndroidJavaCall
    {
        public string ClassName;
        public string MethodName;
        public object[] Args;
    }

    /// <summary>A Java object by class name; calls are recorded, not run.</summary>
    public class AndroidJavaObject
    {
        /// <summary>Every static call made, in order.</summary>
        public static readonly List<AndroidJavaCall> StaticCalls = new List<AndroidJavaCall>();

        protected readonly string _className;

        public AndroidJavaObject(string className)
        {
            _className = className;
        }

        /// <summary>Records a call of a static Java method.</summary>
        public void CallStatic(string methodName, params object[] args)
        {
            StaticCalls.Add(new AndroidJavaCall { ClassName = _className, MethodName = methodName, Args = args });
        }
    }

    /// <summary>A Java class by full name.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>Form data for a web request: named binary files.</summary>
    public class WWWForm
    {
        /// <summary>Field name to the bytes of a file.</summary>
        public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
        /// <summary>Field name to file name, for binary fields.</summary>
        public readonly Dictionary<string, string> FileNames = new Dictionary<string, string>();

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            Fields[fieldName] = contents;
            FileNames[fieldName] = fileName;
        }
    }
}
