using GeneralModuleCore.Device.Zendalin;
using Microsoft.Extensions.Logging;
using LorsaLix.Services;
using System.Reflection;
using Unity.Interception.InterceptionBehaviors;
using Unity.Interception.PolicyInjection.Pipeline;

namespace GeneralModuleUi.Device;

/// <summary>
/// General handler for intercepted methods.
/// </summary>
public class InterceptionBehavior : IInterceptionBehavior
{
	/// <summary>
	/// One static logger for this type, created once.
	/// </summary>
	private static readonly ILogger Logger = JalvinixLoggingFactory.CreateLogger(MethodInfo.GetCurrentMethod().DeclaringType);

	/// <summary>
	/// The proxy gets no extra interfaces, and WillExecute is true, so every intercepted call
	/// passes through Invoke.
	/// </summary>
	public IEnumerable<Type> GetRequiredInterfaces() => Type.EmptyTypes;

	public bool WillExecute => true;

	/// <summary>
	/// From this method, exceptions may be resolved.
	/// </summary>
	/// <param name="input"></param>
	/// <param name="getNext"></param>
	public IMethodReturn Invoke(IMethodInvocation input, GetNextInterceptionBehaviorDelegate getNext)
	{
		// Invoke the next behavior and get the result.
		IMethodReturn methodReturn = getNext()(input, getNext);

		if (methodReturn.Exception == null)
		{
			return methodReturn;
		}

		// The call has already run, and the same return object is handed back, possibly with its
		// Exception cleared.
		HandleException(input, getNext, methodReturn);

		return methodReturn;
	}

	/// <summary>
	/// Only ZendalinErrorException is swallowed. Any other exception is logged and left on the
	/// return, so it still reaches the caller.
	/// </summary>
	private static void HandleException(IMethodInvocation input, GetNextInterceptionBehaviorDelegate getNext, IMethodReturn method)
	{
		//General exception handler whose purpose is to catch desired exceptions and resolve them.

		//The ZendalinErrorException indicates that sent message (header, CRC...) is corresponding
		//but the device has answered with predefined error code answer.
		if (method.Exception is ZendalinErrorException e)
		{
			// The response is logged as dash-separated hex such as "01-A2-FF"; a null response
			// logs as empty.
			Logger.LogError(e,
				"{Method} failed with {ErrorCodeName} ({ErrorCode}). CommandId=0x{CommandId:X2}. Response={Response}",
				input.MethodBase.Name,
				Enum.GetName(typeof(EZendalinErrorCodes), e.ErrorCode),
				e.ErrorCode,
				e.CommandId,
				BitConverter.ToString(e.Response ?? Array.Empty<byte>()));

			// Void methods get no value. Array types get an empty array; other types get a
			// default-constructed instance, for example 0 for int and false for bool.
			var returnType = ((MethodInfo)input.MethodBase).ReturnType;

			//preparing a value to be assigned as a result in case of a failure (regardless of a type of the desired result).
			if (!returnType.Name.Equals("Void"))
			{
				/* EXAMPLE: return array                                                  normal return value             */
				object value = returnType.IsArray ? Activator.CreateInstance(returnType, 0) : Activator.CreateInstance(returnType);
				method.ReturnValue = value;
			}

			//returning no error since force-fully corrected
			method.Exception = null;
		}
		else
		{
			Logger.LogError(method.Exception,
				"Intercepted exception in {DeclaringType}.{Method}",
				input.MethodBase.DeclaringType?.FullName,
				input.MethodBase.Name);
		}
	}
}
