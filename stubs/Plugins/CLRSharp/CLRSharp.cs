// Stand-in for the L# interpreter (CLRSharp): loads the hot-fix assembly with System.Reflection and invokes its methods by reflection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Mono.Cecil.Cil;

namespace CLRSharp
{
    public interface ICLRSharp_Logger
    {
        void Log(string str);
        void Log_Warning(string str);
        void Log_Error(string str);
    }

    public interface ICLRType
    {
        IMethod GetMethod(string funcname, MethodParamList types);
    }

    public interface IMethod
    {
        object Invoke(ThreadContext context, object _this, params object[] _params);
    }

    public class MethodParamList : List<ICLRType>
    {
        public static MethodParamList Make(params ICLRType[] types)
        {
            MethodParamList list = new MethodParamList();
            list.AddRange(types);
            return list;
        }
    }

    public class ThreadContext
    {
        public CLRSharp_Environment environment;

        public ThreadContext(CLRSharp_Environment env)
        {
            environment = env;
        }
    }

    public class CLRSharp_Environment
    {
        public ICLRSharp_Logger logger;
        readonly List<Assembly> assemblies = new List<Assembly>();

        public CLRSharp_Environment(ICLRSharp_Logger logger)
        {
            this.logger = logger;
        }

        public void AddSerachAssembly(Assembly assembly)
        {
            assemblies.Add(assembly);
        }

        /// <summary>
        /// The pdb stream and the symbol reader provider are ignored here. The real CLRSharp reads
        /// the module with Mono.Cecil and interprets its IL. This stub instead loads the bytes as a
        /// runtime assembly, so its code runs natively.
        /// </summary>
        public void LoadModule(Stream dll, Stream pdb = null, ISymbolReaderProvider debugInfoLoader = null)
        {
            MemoryStream bytes = new MemoryStream();
            dll.CopyTo(bytes);
            AddSerachAssembly(Assembly.Load(bytes.ToArray()));
        }

        public ICLRType GetType(string fullname)
        {
            foreach (Assembly assembly in assemblies)
            {
                Type type = assembly.GetType(fullname);
                if (type != null)
                {
                    return new Type_Reflection(type);
                }
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(fullname);
                if (type != null)
                {
                    return new Type_Reflection(type);
                }
            }
            logger.Log_Error("CLRSharp: type not found: " + fullname);
            return null;
        }

        public ICLRType GetType(Type type)
        {
            return new Type_Reflection(type);
        }
    }

    class Type_Reflection : ICLRType
    {
        public readonly Type type;

        public Type_Reflection(Type type)
        {
            this.type = type;
        }

        public IMethod GetMethod(string funcname, MethodParamList types)
        {
            Type[] paramTypes = types.ConvertAll(t => ((Type_Reflection)t).type).ToArray();
            MethodInfo method = type.GetMethod(funcname, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance, null, paramTypes, null);
            return method == null ? null : new Method_Reflection(method);
        }
    }

    class Method_Reflection : IMethod
    {
        readonly MethodInfo method;

        public Method_Reflection(MethodInfo method)
        {
            this.method = method;
        }

        /// <summary>
        /// The context argument is ignored, and the method runs natively through reflection. In
        /// CLRSharp, an interpreted method runs on the stack of the ThreadContext it is given.
        /// </summary>
        public object Invoke(ThreadContext context, object _this, params object[] _params)
        {
            return method.Invoke(method.IsStatic ? null : _this, BindingFlags.DoNotWrapExceptions, null, _params, null);
        }
    }
}
