using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Security.Policy;
using System.Security;
using Microsoft.CSharp;
using Microsoft.VisualBasic;

namespace DynamicCompilation
{
    /// <summary>
    /// Compiles .NET source code from within your own .NET code.
    /// Set SourceCode to a string containing valid C# source code,
    /// then use the CodeCompiler object's CompileCode() method to
    /// compile the source into an in-memory assembly.
    /// Invoke("ClassName", "Method", new object[] {}) will execute a class's method.
    /// </summary>
    public class CodeCompiler
    {
        #region MEMBER VARIABLES
        /// <summary>
        /// Stays null until a compile has no errors, and keeps the last good assembly after a
        /// failed compile; Invoke needs it set.
        /// </summary>
        private System.Reflection.Assembly oAssembly_;
        public string SourceCode;
        #endregion
        #region PUBLIC METHODS
        /// <summary>
        /// Compiles the source provided into the current CodeCompiler object.
        /// </summary>
        /// <returns>returns the collection of compiler errors; it is empty when compilation succeeds.</returns>
        public CompilerErrorCollection CompileCode()
        {
            CSharpCodeProvider codeProvider = null;
            ICodeCompiler icc = null;
            CompilerParameters cmps = null;
            Evidence objEvidence = null;
            CompilerResults results = null;

            //instantiate coder details
            codeProvider = new CSharpCodeProvider();
            icc = codeProvider.CreateCompiler();
            cmps = new CompilerParameters();

            //get user compile details
            cmps.IncludeDebugInformation = false;
            cmps.GenerateExecutable = false;
            // The assembly stays in memory and is reachable only through CompiledAssembly, so it
            // must be captured on success.
            cmps.GenerateInMemory = true;

            // secure core/kernel code
            objEvidence = new Evidence();
            // Internet-zone evidence tells the compiler to run the build with that zone's
            // restricted permissions rather than full trust.
            objEvidence.AddHost(new Zone(SecurityZone.Internet));
            cmps.Evidence = objEvidence;

            // code step
            results = icc.CompileAssemblyFromSource(cmps, this.SourceCode);

            // link object
            if (results.Errors.Count == 0)
                this.oAssembly_ = results.CompiledAssembly;

            // An empty collection means success.
            return results.Errors;
        }


        /// <summary>
        /// Invokes a public static method of a class in the compiled assembly
        /// </summary>
        /// <param name="sObjectName">required - pass in the fully qualified namespace, class name</param>
        /// <param name="sMethod">required - pass in the method name</param>
        /// <param name="oArguments">required - pass in an array of 0 or more arguments to pass to the method</param>
        /// <returns>value returned by the method</returns>
        public Object Invoke(string sObjectName, string sMethod, object[] oArguments)
        {
            object oRetVal = null;

            // get a reference to the class; an unknown name throws TypeLoadException
            Type myType = this.oAssembly_.GetType(sObjectName, true);

            // get a reference to the method to fire
            MethodInfo myMethod = null;
            BindingFlags bindingFlags;
            bindingFlags = (BindingFlags.Static | BindingFlags.Public);
            // Only public static methods are matched, so instance or non-public methods yield
            // null. An overloaded name makes GetMethod throw for ambiguity.
            myMethod = myType.GetMethod(sMethod, bindingFlags);

            // invoke method
            oRetVal = myMethod.Invoke(null, oArguments);
            return oRetVal;
        }
        #endregion
    }
}
