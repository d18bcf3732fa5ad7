using DynamicCompilation;
using Xunit;

namespace Tests
{
    public class DynamicCompilationTests
    {
        [Fact]
        public void CompilesAndInvokesAStaticMethodAndKeepsTheLastGoodAssemblyAfterAnError()
        {
            CodeCompiler compiler = new CodeCompiler();
            compiler.SourceCode = "namespace N { public class Sum { public static int Add(int a, int b) { return a + b; } } }";
            Assert.Empty(compiler.CompileCode());
            Assert.Equal(5, compiler.Invoke("N.Sum", "Add", new object[] { 2, 3 }));

            compiler.SourceCode = "namespace N { public class Sum { public static int Add(int a, int b) { return a + ; } } }";
            var errors = compiler.CompileCode();

            Assert.NotEmpty(errors);
            Assert.False(errors[0].IsWarning);
            Assert.Equal(1, errors[0].Line);
            Assert.Equal(9, compiler.Invoke("N.Sum", "Add", new object[] { 4, 5 }));

            compiler.SourceCode = "namespace N { public static class Greeting { public static string Say() { return \"hi\"; } } }";
            Assert.Empty(compiler.CompileCode());
            Assert.Equal("hi", compiler.Invoke("N.Greeting", "Say", new object[0]));
            // A type that the current assembly does not define makes Invoke throw
            // TypeLoadException.
            Assert.Throws<System.TypeLoadException>(() => compiler.Invoke("N.None", "Say", new object[0]));
        }
    }
}
