// Stand-in for MonoMod's HookEndpointManager and IL cursor. In the net10.0 build Harmony does the work: a prefix
// runs a method's chain of On hooks, a transpiler its IL manipulators.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Mono.Cecil.Cil;
using Code = Mono.Cecil.Cil.Code;
using MonoMod.Cil;
using Emit = System.Reflection.Emit;
#if NET
using HarmonyLib;
#endif

namespace MonoMod.RuntimeDetour.HookGen
{
    public static class HookEndpointManager
    {
        class Hooks
        {
            public List<Delegate> on = new List<Delegate>(), origs = new List<Delegate>();
            public List<ILContext.Manipulator> il = new List<ILContext.Manipulator>();
        }

        static readonly Dictionary<MethodBase, Hooks> hooks = new Dictionary<MethodBase, Hooks>();
        // Set as a chain reaches the method's own body, so that the prefix lets that call through.
        [ThreadStatic] static MethodBase passThrough;

        public static void Add(MethodBase method, Delegate hookDelegate) => Change(method, h =>
        {
            // The last hook added runs first; its orig leads to the hook before, the first one's to the body.
            h.origs.Add(Orig(hookDelegate.GetType().GetMethod("Invoke").GetParameters()[0].ParameterType, method, h.on.Count - 1));
            h.on.Add(hookDelegate);
        });
        public static void Modify(MethodBase method, Delegate callback) => Change(method, h => h.il.Add((ILContext.Manipulator)callback));

        static void Change(MethodBase method, Action<Hooks> change)
        {
            if (!hooks.TryGetValue(method, out Hooks h)) hooks[method] = h = new Hooks();
            change(h);
#if NET
            harmony.Unpatch(method, HarmonyPatchType.All, harmony.Id);
            string prefix = method is MethodInfo m && m.ReturnType != typeof(void) ? nameof(PrefixWithResult) : nameof(Prefix);
            harmony.Patch(method, h.on.Count == 0 ? null : new HarmonyMethod(typeof(HookEndpointManager), prefix),
                transpiler: h.il.Count == 0 ? null : new HarmonyMethod(typeof(HookEndpointManager), nameof(Transpiler)));
#endif
        }

        static Delegate Orig(Type type, MethodBase method, int index)
        {
            MethodInfo invoke = type.GetMethod("Invoke");
            ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            Expression call = Expression.Call(typeof(HookEndpointManager), nameof(Run), null, Expression.Constant(method, typeof(MethodBase)), Expression.Constant(index),
                Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
            return Expression.Lambda(type, invoke.ReturnType == typeof(void) ? call : Expression.Convert(call, invoke.ReturnType), ps).Compile();
        }

        // Runs hook index on args (the instance first); index -1 is the method's own body.
        static object Run(MethodBase method, int index, object[] args)
        {
            try
            {
                if (index >= 0) return hooks[method].on[index].DynamicInvoke(args.Prepend(hooks[method].origs[index]).ToArray());
                passThrough = method;
                // A constructor invoked on an existing object runs again on that object.
                return method.IsStatic ? method.Invoke(null, args) : method.Invoke(args[0], args.Skip(1).ToArray());
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
#if NET
        static readonly Harmony harmony = new Harmony("stubs.hookgen");

        static bool Prefix(MethodBase __originalMethod, object __instance, object[] __args)
        {
            object result = null;
            return Hook(__originalMethod, __instance, __args, ref result);
        }

        static bool PrefixWithResult(MethodBase __originalMethod, object __instance, object[] __args, ref object __result) => Hook(__originalMethod, __instance, __args, ref __result);

        // Harmony unboxes __result even when the body runs: the pass-through leaves it be.
        static bool Hook(MethodBase method, object self, object[] args, ref object result)
        {
            if (passThrough == method)
            {
                passThrough = null;
                return true;
            }
            result = Run(method, hooks[method].on.Count - 1, method.IsStatic ? args : args.Prepend(self).ToArray());
            return false;
        }

        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions, MethodBase original)
        {
            ILContext il = new ILContext(instructions);
            foreach (ILContext.Manipulator manipulator in hooks[original].il) manipulator(il);
            return il.ToCodeInstructions();
        }
#endif
    }
}

namespace MonoMod.Cil
{
    public enum MoveType
    {
        Before,
        After
    }

    // Holds a System.Reflection.Emit.Label, which netstandard2.0 lacks.
    public class ILLabel(object label)
    {
        public object label = label;
    }

    /// <summary>A method body as Cecil instructions with reflection's operands.</summary>
    public class ILContext
    {
        public delegate void Manipulator(ILContext il);

        public List<Instruction> Instrs = new List<Instruction>();
        static readonly Dictionary<short, OpCode> cecil = typeof(OpCodes).GetFields().Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => o.Value);
        static readonly Dictionary<short, Emit.OpCode> sre = typeof(Emit.OpCodes).GetFields().Select(f => (Emit.OpCode)f.GetValue(null)).ToDictionary(o => o.Value);

        internal static Instruction Create(short opcode, object operand)
        {
            Instruction instr = Instruction.Create(OpCodes.Nop);
            instr.OpCode = cecil[opcode];
            instr.Operand = operand;
            return instr;
        }
#if NET
        // As read from the method, with their labels and blocks.
        readonly Dictionary<Instruction, CodeInstruction> read = new Dictionary<Instruction, CodeInstruction>();

        internal ILContext(IEnumerable<CodeInstruction> instructions)
        {
            foreach (CodeInstruction code in instructions)
            {
                Instrs.Add(Create(code.opcode.Value, code.operand));
                read[Instrs[Instrs.Count - 1]] = code;
            }
        }

        internal IEnumerable<CodeInstruction> ToCodeInstructions() => Instrs.Select(i =>
        {
            CodeInstruction code = read.TryGetValue(i, out CodeInstruction r) ? r : new CodeInstruction(Emit.OpCodes.Nop);
            code.opcode = sre[i.OpCode.Value];
            code.operand = i.Operand;
            return code;
        });
#endif
    }

    public class ILCursor(ILContext context)
    {
        public int Index;

        public bool TryGotoNext(MoveType moveType, params Func<Instruction, bool>[] predicates) => Goto(moveType, predicates, Index, 1);
        public bool TryGotoPrev(MoveType moveType, params Func<Instruction, bool>[] predicates) => Goto(moveType, predicates, Index - 1, -1);

        public void GotoNext(MoveType moveType, params Func<Instruction, bool>[] predicates)
        {
            if (!TryGotoNext(moveType, predicates)) throw new KeyNotFoundException();
        }

        bool Goto(MoveType moveType, Func<Instruction, bool>[] predicates, int start, int step)
        {
            for (int i = start; i >= 0 && i + predicates.Length <= context.Instrs.Count; i += step)
            {
                int n = 0;
                while (n < predicates.Length && predicates[n](context.Instrs[i + n])) n++;
                if (n < predicates.Length) continue;
                Index = moveType == MoveType.After ? i + n : i;
                return true;
            }
            return false;
        }

        public ILCursor Emit(OpCode opcode) => Insert(opcode.Value, null);
        public ILCursor Emit(OpCode opcode, ILLabel label) => Insert(opcode.Value, label.label);

        public ILCursor EmitDelegate<T>(T cb) where T : Delegate
        {
#if NET
            CodeInstruction call = CodeInstruction.CallClosure(cb);
            return Insert(call.opcode.Value, call.operand);
#else
            throw new PlatformNotSupportedException();
#endif
        }

        // The instruction at Index keeps its labels; the cursor goes past what it inserts.
        ILCursor Insert(short opcode, object operand)
        {
            context.Instrs.Insert(Index++, ILContext.Create(opcode, operand));
            return this;
        }
    }

    // Short and long forms match alike.
    public static class ILPatternMatchingExt
    {
        public static bool MatchLdarg(this Instruction instr, int value) => value < 4 && instr.OpCode.Code == Code.Ldarg_0 + value
            || instr.OpCode.Code is Code.Ldarg_S or Code.Ldarg && instr.Operand is IConvertible n && n.ToInt32(null) == value;
        public static bool MatchCall(this Instruction instr, MethodBase method) => Is(instr, Code.Call, method);
        public static bool MatchCallvirt(this Instruction instr, MethodBase method) => Is(instr, Code.Callvirt, method);
        public static bool MatchLdfld(this Instruction instr, FieldInfo field) => Is(instr, Code.Ldfld, field);
        public static bool MatchIsinst(this Instruction instr, Type type) => Is(instr, Code.Isinst, type);
        public static bool MatchBr(this Instruction instr, out ILLabel label) => Branch(instr, Code.Br, Code.Br_S, out label);
        public static bool MatchBrtrue(this Instruction instr, out ILLabel label) => Branch(instr, Code.Brtrue, Code.Brtrue_S, out label);
        public static bool MatchBrfalse(this Instruction instr, out ILLabel label) => Branch(instr, Code.Brfalse, Code.Brfalse_S, out label);

        static bool Is(Instruction instr, Code code, object operand) => instr.OpCode.Code == code && Equals(instr.Operand, operand);

        static bool Branch(Instruction instr, Code code, Code shortCode, out ILLabel label)
        {
            label = instr.OpCode.Code == code || instr.OpCode.Code == shortCode ? new ILLabel(instr.Operand) : null;
            return label != null;
        }
    }
}
