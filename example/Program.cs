using System;
using System.Linq;
using System.Reflection;
using CallaLor;

// A COM client's part: create the object, call one IAlvorioCa method by name, print what it returns.
IAlvorioCa com = new ComFunction();
com.Initialize();

MethodInfo method = typeof(IAlvorioCa).GetMethod(args[0]);
object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i + 1], p.ParameterType)).ToArray();
Console.WriteLine(method.Invoke(com, values));

com.Dispose();
