// Gives each [ServerRpc]/[ClientRpc] method of an assembly a prologue that hands the call and its arguments to the Netcode stand-in (NetworkBehaviour.HandOffRpc); a method that has it already is left alone.
using System;
using System.IO;
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;

public static class Program
{
    private const string Behaviour = "Unity.Netcode.NetworkBehaviour";

    public static int Main(string[] args)
    {
        bool symbols = File.Exists(Path.ChangeExtension(args[0], ".pdb"));
        using (AssemblyDefinition assembly = AssemblyDefinition.ReadAssembly(args[0], new ReaderParameters { ReadWrite = true, ReadSymbols = symbols }))
        {
            ModuleDefinition module = assembly.MainModule;
            int woven = 0;
            foreach (TypeDefinition type in module.Types)
            {
                foreach (MethodDefinition method in type.Methods.Where(IsRpc))
                {
                    if (!method.Body.Instructions.Any(i => i.Operand is MethodReference m && m.Name == "HandOffRpc"))
                    {
                        Weave(method, BehaviourType(type));
                        woven++;
                    }
                }
            }
            if (woven > 0)
            {
                assembly.Write(new WriterParameters { WriteSymbols = symbols });
            }
            Console.WriteLine("Weaver: " + woven + " rpc methods woven in " + Path.GetFileName(args[0]));
        }
        return 0;
    }

    private static bool IsRpc(MethodDefinition method)
    {
        return method.HasBody && method.CustomAttributes.Any(a => a.AttributeType.FullName == "Unity.Netcode.ServerRpcAttribute" || a.AttributeType.FullName == "Unity.Netcode.ClientRpcAttribute");
    }

    private static TypeReference BehaviourType(TypeDefinition type)
    {
        TypeReference t = type.BaseType;
        while (t.FullName != Behaviour)
        {
            t = ((TypeDefinition)t).BaseType;
        }
        return t;
    }

    /// <summary>if (NetworkBehaviour.HandOffRpc(this, "Name", new object[] { args... })) return;</summary>
    private static void Weave(MethodDefinition method, TypeReference behaviour)
    {
        ModuleDefinition module = method.Module;
        MethodReference handOff = new MethodReference("HandOffRpc", module.TypeSystem.Boolean, behaviour) { HasThis = false };
        handOff.Parameters.Add(new ParameterDefinition(behaviour));
        handOff.Parameters.Add(new ParameterDefinition(module.TypeSystem.String));
        handOff.Parameters.Add(new ParameterDefinition(new ArrayType(module.TypeSystem.Object)));

        // Netcode's own code generation serializes RPC arguments into a message buffer. This
        // prologue instead boxes them into an object array for HandOffRpc. A false result branches
        // on to the method's original first instruction.
        ILProcessor il = method.Body.GetILProcessor();
        Instruction body = method.Body.Instructions[0];
        il.InsertBefore(body, il.Create(OpCodes.Ldarg_0));
        il.InsertBefore(body, il.Create(OpCodes.Ldstr, method.Name));
        il.InsertBefore(body, il.Create(OpCodes.Ldc_I4, method.Parameters.Count));
        il.InsertBefore(body, il.Create(OpCodes.Newarr, module.TypeSystem.Object));
        foreach (ParameterDefinition p in method.Parameters)
        {
            il.InsertBefore(body, il.Create(OpCodes.Dup));
            il.InsertBefore(body, il.Create(OpCodes.Ldc_I4, p.Index));
            il.InsertBefore(body, il.Create(OpCodes.Ldarg, p));
            if (p.ParameterType.IsValueType || p.ParameterType.IsPrimitive)
            {
                il.InsertBefore(body, il.Create(OpCodes.Box, p.ParameterType));
            }
            il.InsertBefore(body, il.Create(OpCodes.Stelem_Ref));
        }
        il.InsertBefore(body, il.Create(OpCodes.Call, handOff));
        il.InsertBefore(body, il.Create(OpCodes.Brfalse, body));
        il.InsertBefore(body, il.Create(OpCodes.Ret));
    }
}
