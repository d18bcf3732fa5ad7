/*
 * Tests the bridge against one JVM per test process, and the CsTester program as a separate
 * process. Jvm's static constructor compiles a Greeter class into a temporary class path, starts a
 * worker thread and makes the JVM on it. Every JNI call of the tests then goes through Run, which
 * queues the action to that thread and waits for it. CsTester runs the built program under mono,
 * optionally with a copy whose configuration names another JVM library, and returns what it
 * printed.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BridgeToJava;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The one JVM of the test process, made by the thread that runs every JVM call of the tests.
    /// Its class path holds Greeter, compiled from Source.
    /// </summary>
    public static class Jvm
    {
        /// <summary>
        /// The configured CsTester uses this same path, which CsTester replaces in the
        /// configuration to point the copy at another library.
        /// </summary>
        public const string LibraryPath = "/usr/lib/jvm/default-java/lib/server/libjvm.so";
        /// <summary>
        /// greet returns "Hello, " plus name, and reset changes name, so greet gives "Hello, world"
        /// before reset and "Hello, again" after it on the same instance.
        /// </summary>
        public const string Source = "public class Greeter { private String name = \"world\"; public String greet() { return \"Hello, \" + name; } public void reset() { name = \"again\"; } }";
        /// <summary>
        /// The process id in the folder name keeps runs in separate processes from sharing compiled
        /// classes.
        /// </summary>
        public static readonly string ClassPath = Path.Combine(Path.GetTempPath(), "bridge-tests-" + Process.GetCurrentProcess().Id);
        public static readonly JavaBridge Bridge = new JavaBridge();
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        /// <summary>
        /// Greeter.class must exist before the JVM starts, since the class path is given only at
        /// creation.
        /// </summary>
        static Jvm()
        {
            Directory.CreateDirectory(ClassPath);
            File.WriteAllText(Path.Combine(ClassPath, "Greeter.java"), Source);
            Process.Start("javac", Path.Combine(ClassPath, "Greeter.java")).WaitForExit();
            // The thread must not touch this class's fields while this constructor runs.
            BlockingCollection<Action> queue = work;
            JavaBridge bridge = Bridge;
            string classPath = ClassPath;
            // Run below waits for this thread. A thread that read Jvm's statics would in turn wait
            // for this constructor to finish, so neither would move on; the lambda uses only the
            // copied locals.
            Thread thread = new Thread(() => { foreach (Action action in queue.GetConsumingEnumerable()) action(); });
            // A background thread lets the test process exit while the thread still blocks on the
            // empty queue.
            thread.IsBackground = true;
            thread.Start();
            // The JVM is made on the worker thread, so its environment belongs to the thread that
            // runs every later action.
            Run(() => bridge.init(LibraryPath, classPath));
        }

        /// <summary>
        /// Blocks the caller until the worker has run the action. An exception, including a failed
        /// assertion, is caught there and rethrown here wrapped, so the test still fails. Calling
        /// Run from inside an action would wait on the very thread that must run it.
        /// </summary>
        public static void Run(Action action)
        {
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            work.Add(() => { try { action(); } catch (Exception e) { error = e; } done.Set(); });
            done.Wait();
            if (error != null)
                throw new Exception("On the JVM thread", error);
        }

        public static string CsTester(string configuredJvm, params string[] args)
        {
            // The path is relative to the test's working directory, four levels up.
            string program = Path.GetFullPath("../../../../004_cstester/bin/Debug/net48/CsTester.exe");
            if (configuredJvm != null)
            {
                string folder = Path.Combine(ClassPath, "cstester");
                Directory.CreateDirectory(folder);
                foreach (string file in new[] { "CsTester.exe", "BridgeToJava.dll" })
                    File.Copy(Path.Combine(Path.GetDirectoryName(program), file), Path.Combine(folder, file), true);
                // Only the library path in the configuration changes, so the copy differs from the
                // built program only in which JVM it loads.
                File.WriteAllText(Path.Combine(folder, "CsTester.exe.config"), File.ReadAllText(program + ".config").Replace(LibraryPath, configuredJvm));
                program = Path.Combine(folder, "CsTester.exe");
            }
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + program + "\" " + string.Join(" ", args));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                // The output is read to the end before waiting, so a full pipe cannot stall the
                // child before it exits.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Even the runs that report an error are expected to exit with 0.
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }
    }

    public class CsTesterTests
    {
        [Fact]
        public void ListsTheDeclaredMethodsOfAClassFromTheJdkOrItsClassPath()
        {
            string jdk = Jvm.CsTester(null, "java.lang.String");
            // The times are only checked to be digits; the space before some line ends is part of
            // the expected output.
            Assert.Matches(@"^JVM loaded in \d+ ms\njava.lang.String class loaded in \d+ ms \nclass M introspected in \d+ ms \n", jdk);
            Assert.Contains("method : public int java.lang.String.length() \n", jdk);

            // The class path is the second argument, and Greeter's two declared methods come last
            // in the listing, greet before reset.
            string own = Jvm.CsTester(null, "Greeter", Jvm.ClassPath);
            Assert.EndsWith("method : public java.lang.String Greeter.greet() \nmethod : public void Greeter.reset() \n", own);
        }

        [Fact]
        public void PrintsWhyItCannotGoOn()
        {
            Assert.Equal("CsTester missing args : className expected\n", Jvm.CsTester(null));
            Assert.EndsWith("\nno.such.Clazz class not found\n", Jvm.CsTester(null, "no.such.Clazz"));
            Assert.Equal("Unable to load the JVM library: /nowhere/libjvm.so: cannot open shared object file: No such file or directory\n", Jvm.CsTester("/nowhere/libjvm.so", "java.lang.String"));
            // With a long path the printed message stops after "cannot op", so the test pins where
            // the text is cut.
            Assert.Equal("Unable to load the JVM library: /nowhere/" + new string('x', 120) + "/libjvm.so: cannot op\n", Jvm.CsTester("/nowhere/" + new string('x', 120) + "/libjvm.so", "java.lang.String"));
        }
    }

    public unsafe class BridgeToJavaTests
    {
        [Fact]
        public void LoadsClassesByNameAndClearsTheErrorOfAnUnknownOne()
        {
            Jvm.Run(() =>
            {
                Assert.Null(Jvm.Bridge.loadClass("no.such.Clazz"));
                // An unknown class must leave no exception pending once loadClass returns.
                Assert.True(Module.exceptionOccurred(Module.currentJvm) == null);
                Assert.Null(Jvm.Bridge.loadClass(new string('a', 150)));
                JavaClass jc = Jvm.Bridge.loadClass("java.lang.StringBuilder");
                Assert.Equal("class java.lang.StringBuilder", jc.ToString());
                Assert.Equal("java/lang/StringBuilder", JavaClass.nameToJava("java.lang.StringBuilder"));
            });
        }

        [Fact]
        public void IntrospectsAndCallsMethodsOnAnInstance()
        {
            Jvm.Run(() =>
            {
                // Object.toString gives the class name, an @ and a hash, hence the prefix check.
                JavaObject greeter = new JavaObject(Jvm.Bridge.loadClass("Greeter"));
                Assert.StartsWith("Greeter@", greeter.ToString());
                JavaMethod[] methods = greeter.parent.introspectMethods().Cast<JavaMethod>().ToArray();
                JavaMethod greet = methods.Single(m => m.mName == "greet");
                JavaMethod reset = methods.Single(m => m.mName == "reset");

                Assert.True(greet.methodId != null);
                Assert.Equal("public java.lang.String Greeter.greet()", greet.ToString());
                Assert.Equal("java.lang.String", greet.getStringReturnType());
                Assert.Equal("void", reset.getStringReturnType());
                Assert.Equal("Hello, world", JavaString.toNetString((_jstring*) greet.call(greeter.getJavaInstance())));
                // A void method gives a null result.
                Assert.True(reset.call(greeter.getJavaInstance()) == null);
                // The instance keeps its state between calls, so the reset shows in the next
                // greet.
                Assert.Equal("Hello, again", JavaString.toNetString((_jstring*) greet.call(greeter.getJavaInstance())));
            });
        }

        [Fact]
        public void ConvertsStringsAndBuildsStringArrays()
        {
            Jvm.Run(() =>
            {
                Assert.Equal("Hello, bridge", JavaString.toNetString(JavaString.toJavaString("Hello, bridge")));
                Assert.Equal("", JavaString.toNetString(JavaString.toJavaString("")));

                // The first argument is the array size, and the strings fill it in order.
                JavaArray array = JavaArray.buildStringArray(2, new[] { "one", "two" });
                Assert.Equal(2, Module.getArrayLength(Module.currentJvm, (_jobject*) array.array));
                Assert.Equal("two", JavaString.toNetString((_jstring*) Module.getObjectArrayElement(Module.currentJvm, (_jobject*) array.array, 1)));
                Assert.Equal(0, Module.getArrayLength(Module.currentJvm, (_jobject*) JavaArray.buildStringArray(0, new string[0]).array));
            });
        }

        [Fact]
        public void RefusesASecondMachineAndAMissingLibrary()
        {
            // Makes sure the process JVM exists before a second one is requested.
            Jvm.Run(() => { });
            // These init calls run on the test thread; a second machine fails at creation rather
            // than at library loading.
            Assert.Equal("JNI_CreateJavaVM failed with error -5", Assert.Throws<JavaBridgeException>(() => new JavaBridge().init(Jvm.LibraryPath, null)).errMsg);
            Assert.StartsWith("Unable to load the JVM library: /nowhere/libjvm.so: ", Assert.Throws<JavaBridgeException>(() => new JavaBridge().init("/nowhere/libjvm.so", null)).errMsg);
        }

        [Fact]
        public void TimesAndDefinesADynamicAssembly()
        {
            JavaTimer timer = new JavaTimer();
            timer.start();
            Thread.Sleep(30);
            timer.stop();
            // Only a lower bound is meaningful; the upper bound just allows for a slow machine.
            Assert.InRange(timer.elapsedMilli, 30, 5000);

            new JavaBridge().CreateDynamicAssembly(AppDomain.CurrentDomain);
            Assert.Contains(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == "DynAssembly");
        }
    }
}
