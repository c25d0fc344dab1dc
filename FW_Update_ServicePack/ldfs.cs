/*
 * Loads a DLL from the application folder on first use, caches the assembly by file name and one
 * object for each DLL and type, and calls a method chosen by name and argument types through
 * reflection. Invoke finds or creates the object, FindMethod picks the overload, and UnLoadDll
 * empties both caches so the next call reads the file again and builds a new object.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace FW_Update_ServicePack
{
    /// <summary>
    /// 執行時期載入 DLL (G1FwUpdate.dll, G1MenuPromptUpdate.dll) 並呼叫其中的函數
    /// 每個類別保留一個物件，UnLoadDll 後下次呼叫重新載入
    /// </summary>
    public class ldfs
    {
        private Hashtable _assemblies = new Hashtable();
        private Hashtable _instances = new Hashtable();
        private object _lock = new object();

        public object Invoke(string dll, string nameSpace, string className, string method, params object[] args)
        {
            object instance;
            lock (_lock)
            {
                Assembly asm = (Assembly)_assemblies[dll];
                if (null == asm)
                {
                    //由檔案內容載入，檔案不被鎖住
                    asm = Assembly.Load(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll)));
                    _assemblies[dll] = asm;
                }
                string typeName = nameSpace + "." + className;
                // The key joins the DLL name and the full type name, so the same class name in two
                // DLLs gets separate objects.
                instance = _instances[dll + ":" + typeName];
                if (null == instance)
                {
                    instance = Activator.CreateInstance(asm.GetType(typeName, true));
                    _instances[dll + ":" + typeName] = instance;
                }
            }
            // This call runs outside the lock, so two threads can be inside methods of the same
            // cached object at once; values set through ref parameters are written back into args.
            return FindMethod(instance.GetType(), method, args).Invoke(instance, args);
        }

        //找出參數符合的多載 (含 ref 參數)
        private static MethodInfo FindMethod(Type type, string method, object[] args)
        {
            foreach (MethodInfo m in type.GetMethods())
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != method || ps.Length != args.Length)
                {
                    continue;
                }
                bool match = true;
                for (int i = 0; i < ps.Length && match; i++)
                {
                    Type t = ps[i].ParameterType.IsByRef ? ps[i].ParameterType.GetElementType() : ps[i].ParameterType;
                    // A null argument matches only reference-type parameters, and a boxed int does
                    // not match a long parameter, because IsInstanceOfType needs the exact value
                    // type.
                    match = (null == args[i]) ? !t.IsValueType : t.IsInstanceOfType(args[i]);
                }
                if (match)
                {
                    return m;
                }
            }
            throw new MissingMethodException(type.FullName, method);
        }

        public void UnLoadDll()
        {
            lock (_lock)
            {
                _instances.Clear();
                _assemblies.Clear();
            }
        }
    }
}
