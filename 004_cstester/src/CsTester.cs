/*
 * Console driver that loads a JVM through BridgeToJava, loads the Java class named by the first
 * argument, prints its methods and builds an object of it. Each stage is timed by reusing one
 * timer. An optional second argument is passed as the classpath, and any JavaBridgeException is
 * reported by printing its message.
 */
using System;
using System.Collections;


namespace cstester
{
	class CsTester
	{
		[STAThread]
		static void Main(string[] args)
		{
			BridgeToJava.JavaBridge jb = new BridgeToJava.JavaBridge();

                          BridgeToJava.JavaTimer timer = new BridgeToJava.JavaTimer();
			
			try
			{
				// With no arguments this throws, so the catch below prints the usage message and
				// the program ends.
				if(args.GetLength(0)<1)
					throw new BridgeToJava.JavaBridgeException("CsTester missing args : className expected");

				string strCP=null;
				if(args.GetLength(0)>1)
					strCP=args[1];

                                        timer.start();	
				// The JVM path comes from the CsTester.JvmPath app setting, or this fixed path
				// when the key is absent.
				jb.init(System.Configuration.ConfigurationSettings.AppSettings["CsTester.JvmPath"] ?? @"C:\jdk1.2.2\jre\bin\classic\jvm.dll", strCP);
                                        timer.stop();
				Console.WriteLine("JVM loaded in {0} ms", timer.elapsedMilli);
				
				string strClass=args[0];

                                        timer.start();
				BridgeToJava.JavaClass jc = jb.loadClass(strClass);
                                       timer.stop();
       				// A null result from loadClass is turned into a not-found error.
       				if(null==jc)
					throw new BridgeToJava.JavaBridgeException(strClass + " class not found");
				Console.WriteLine("{0} class loaded in {1} ms ", strClass, timer.elapsedMilli );
					
                                        timer.start();
				ArrayList l= jc.introspectMethods();
                                        timer.stop();
				Console.WriteLine("class M introspected in {0} ms ", timer.elapsedMilli);
			
				foreach(BridgeToJava.JavaMethod jm in l)
					Console.WriteLine("method : {0} ", jm.ToString());

				BridgeToJava.JavaObject jo = new BridgeToJava.JavaObject(jc);

			}
			catch(BridgeToJava.JavaBridgeException e)
			{
				Console.WriteLine(e.errMsg);
			}

		}
	}
}
