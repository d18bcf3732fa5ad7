using System;
using System.CodeDom.Compiler;

namespace DynamicCompilation
{
    /// <summary>
    /// Compiles the C# source read from standard input and, when it compiles, prints what
    /// className.methodName returns: Example className methodName &lt; source.cs
    /// </summary>
    class Example
    {
        static int Main(string[] args)
        {
            CodeCompiler compiler = new CodeCompiler();
            compiler.SourceCode = Console.In.ReadToEnd();

            CompilerErrorCollection errors = compiler.CompileCode();
            foreach (CompilerError error in errors)
                Console.WriteLine(error.ToString());
            if (errors.Count > 0)
                return 1;

            Console.WriteLine(compiler.Invoke(args[0], args[1], new object[] {}));
            return 0;
        }
    }
}
