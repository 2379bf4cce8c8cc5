using System;

namespace NormeRex.ExcelAddins.MyCurveFits;

/// <summary>
/// Static entry points for building Result&lt;TValue&gt; values; the WhenAll overloads combine
/// several results into one tuple result.
/// </summary>
public abstract class Result
{
    public static Result<TValue> Success<TValue>(TValue value)
    {
        return Result<TValue>.Success(value);
    }

    public static Result<TValue> Failure<TValue>(ErrorDefinitionBase error)
    {
        return Result<TValue>.Failure(error);
    }

    public static Result<TNewValue> WhenAny<TValue, TNewValue>(Result<TValue> result, params Func<TValue, Result<TNewValue>>[] funcs)
    {
        return ResultExtensions.WhenAny(result, funcs);
    }
    
    /// <summary>
    /// Both factories are always invoked, in order, even when the first one fails. This overload
    /// therefore only defers creation and does not short-circuit.
    /// </summary>
    public static Result<(TValue1, TValue2)> WhenAll<TValue1, TValue2>(
        Func<Result<TValue1>> resultFactory1, 
        Func<Result<TValue2>> resultFactory2)
    {   
        var result1 = resultFactory1();
        var result2 = resultFactory2();
        return WhenAll(result1, result2);
    }
    
    /// <summary>
    /// If any input failed, the error of the first failed one (in argument order) is returned. The
    /// tuple is only built when every input succeeded.
    /// </summary>
    public static Result<(TValue1, TValue2)> WhenAll<TValue1, TValue2>(
        Result<TValue1> result1, 
        Result<TValue2> result2)
    {   
        if (result1.IsFailure || result2.IsFailure)
        {
            return Failure<(TValue1, TValue2)>(result1.Error ?? result2.Error);
        }
        else
        {
            // Converted to a success through the implicit operator on Result<TValue>.
            return (result1.Value, result2.Value);
        }
    }

    /// <summary>
    /// All three factories run in order before any check, so a later factory still executes after
    /// an earlier one has failed.
    /// </summary>
    public static Result<(TValue1, TValue2, TValue3)> WhenAll<TValue1, TValue2, TValue3>(
        Func<Result<TValue1>> resultFactory1, 
        Func<Result<TValue2>> resultFactory2,
        Func<Result<TValue3>> resultFactory3)
    {
        var result1 = resultFactory1();
        var result2 = resultFactory2();
        var result3 = resultFactory3();
        return WhenAll(result1, result2, result3);
    }
    
    public static Result<(TValue1, TValue2, TValue3)> WhenAll<TValue1, TValue2, TValue3>(
        Result<TValue1> result1, 
        Result<TValue2> result2,
        Result<TValue3> result3)
    {
        // The first failure in argument order supplies the error. For example, if results 2 and 3
        // both fail, result 2's error is kept.
        if (result1.IsFailure || result2.IsFailure ||  result3.IsFailure)
        {
            return Failure<(TValue1, TValue2, TValue3)>(result1.Error ?? result2.Error ?? result3.Error);
        }
        else
        {
            return (result1.Value, result2.Value, result3.Value);
        }
    }
}

/// <summary>
/// Holds either a value or an error. Which one applies is fixed at construction. On failure Value
/// is left at its default, and on success Error is null.
/// </summary>
public class Result<TValue> : Result
{
    public bool IsSuccess { get; }
    public bool IsFailure => !IsSuccess;
    public ErrorDefinitionBase? Error { get; }
    public TValue? Value { get; }

    private Result(TValue value)
    {
        IsSuccess = true;
        Value = value;
    }

    private Result(ErrorDefinitionBase error)
    {
        IsSuccess = false;
        Error = error;
    }

    public static Result<TValue> Success(TValue value)
    {
        return new Result<TValue>(value);
    }

    public static Result<TValue> Failure(ErrorDefinitionBase error)
    {
        return new Result<TValue>(error);
    }

    /// <summary>
    /// Lets a method declared to return Result&lt;TValue&gt; simply return a value. A null value
    /// still produces a success.
    /// </summary>
    public static implicit operator Result<TValue>(TValue value)
    {
        return new Result<TValue>(value);
    }

    /// <summary>
    /// Lets a method simply return an error definition to produce a failure.
    /// </summary>
    public static implicit operator Result<TValue>(ErrorDefinitionBase error)
    {
        return new Result<TValue>(error);
    }
}

public static class ResultExtensions
{
    /// <summary>
    /// Tries each function in order on the successful value and returns the first success. If they
    /// all fail, the last error is returned. If funcs is empty or every function returns null, the
    /// result is a failure whose Error is null.
    /// </summary>
    public static Result<TNewValue> WhenAny<TValue, TNewValue>(
        this Result<TValue> result,
        params Func<TValue, Result<TNewValue>>[] funcs)
    {
        // A failure is forwarded unchanged and none of the functions run.
        if (result.IsSuccess is false)
        {
            return Result<TNewValue>.Failure(result.Error!);
        }

        ErrorDefinitionBase? errorToReturn = null;
        foreach (var func in funcs)
        {
            var funcResult = func(result.Value!);
            if (funcResult is null)
            {
                // A null result is skipped rather than treated as a failure, and it does not
                // overwrite an earlier error.
                continue;
            }

            if (funcResult.IsSuccess)
            {
                return funcResult;
            }

            errorToReturn = funcResult.Error;
        }

        // Converted through the ErrorDefinitionBase implicit operator, so this is always a
        // failure.
        return errorToReturn;
    }
    
    /// <summary>
    /// <para>This represents a function composition method which will apply the given function to the value of
    /// the result if the result is successful. If a failure occurs it will return a result containing
    /// the current error.</para>
    /// <para>Purpose of the result container: The intent of the Result container is to convey whether the operations
    /// to be done are to be treated as a successful flow or a non-successful flow. This moves the error handling out
    /// from a lateral implementation to a structural one.</para>
    /// </summary>
    /// <param name="result">Instance to act upon.</param>
    /// <param name="func">Function to apply to the result.</param>
    /// <param name="errorFactory">Factory to make the error definition for the given thrown exception.</param>
    /// <typeparam name="TValue">Type of the incoming result.</typeparam>
    /// <typeparam name="TNewValue">Type of the output result.</typeparam>
    /// <returns>The resultant Result of the function, or the current error if it fails.</returns>
    public static Result<TNewValue> ThenTry<TValue, TNewValue>(
        this Result<TValue> result,
        Func<TValue, TNewValue> func,
        Func<Exception, ErrorDefinitionBase> errorFactory)
    {
        // A failure is forwarded unchanged and func is never called. Only exceptions thrown by
        // func are caught; errorFactory itself is not guarded.
        if (result.IsFailure)
        {
            return Result<TNewValue>.Failure(result.Error!);
        }

        try
        {
            return func(result.Value!);
        }
        catch (Exception exception)
        {
            return errorFactory(exception);
        }
    }
    
    /// <summary>
    /// <para>This represents a function composition method which will apply the given function to the value of
    /// the result if the result is successful. If a failure occurs it will return a result containing
    /// the current error.</para>
    /// <para>Purpose of the result container: The intent of the Result container is to convey whether the operations
    /// to be done are to be treated as a successful flow or a non-successful flow. This moves the error handling out
    /// from a lateral implementation to a structural one.</para>
    /// </summary>
    /// <param name="result">Instance to act upon.</param>
    /// <param name="func">Function to apply to the result.</param>
    /// <typeparam name="TValue">Type of the incoming result.</typeparam>
    /// <typeparam name="TNewValue">Type of the output result.</typeparam>
    /// <returns>The resultant Result of the function, or the current error if it fails.</returns>
    public static Result<TNewValue> ThenDo<TValue, TNewValue>(
        this Result<TValue> result,
        Func<TValue, Result<TNewValue>> func)
    {
        // For functions that already return a Result. Their failure is returned as is, without
        // being wrapped.
        return result.IsSuccess ? func(result.Value!) : 
            Result<TNewValue>.Failure(result.Error!);
    }
    
    /// <summary>
    /// <para>This represents a function composition method which will apply the given function to the value of
    /// the result if the result is successful. If a failure occurs it will return a result containing
    /// the current error.</para>
    /// <para>Purpose of the result container: The intent of the Result container is to convey whether the operations
    /// to be done are to be treated as a successful flow or a non-successful flow. This moves the error handling from
    /// laterally implemented to structural.</para>
    /// </summary>
    /// <param name="result">Instance to act upon.</param>
    /// <param name="func">Function to apply to the result.</param>
    /// <typeparam name="TValue">Type of the incoming result.</typeparam>
    /// <typeparam name="TNewValue">Type of the output result.</typeparam>
    /// <returns>The resultant Result of the function, or the current error if it fails.</returns>
    public static Result<TNewValue> ThenDo<TValue, TNewValue>(
        this Result<TValue> result,
        Func<TValue, TNewValue> func)
    {
        // Exceptions thrown by func are not caught here and propagate to the caller. Use ThenTry
        // to turn them into failures.
        return result.IsSuccess ? 
            Result<TNewValue>.Success(func(result.Value!)) : 
            Result<TNewValue>.Failure(result.Error!);
    }
    
    /// <summary>
    /// Applies each function to its own tuple item. All three functions always run, and the first
    /// failure in order supplies the error.
    /// </summary>
    public static Result<(TOut1, TOut2, TOut3)> ThenDo<TIn1, TIn2, TIn3, TOut1, TOut2, TOut3>(
        this Result<(TIn1, TIn2, TIn3)> result,
        Func<TIn1, Result<TOut1>> func1,
        Func<TIn2, Result<TOut2>> func2,
        Func<TIn3, Result<TOut3>> func3)
    {
        if (result.IsFailure)
        {
            return Result<(TOut1, TOut2, TOut3)>.Failure(result.Error!);
        }

        return Result.WhenAll(
            func1(result.Value.Item1!),
            func2(result.Value.Item2!),
            func3(result.Value.Item3!));
    }
    
    /// <summary>
    /// <para>This represents a function composition method which will apply the given predicate to the value of
    /// the result. If it evaluates to true, the failed result will be returned. Otherwise the result is returned
    /// as is.</para>
    /// <para>Purpose of the result container: The intent of the Result container is to convey whether the operations
    /// to be done are to be treated as a successful flow or a non-successful flow. This moves the error handling from
    /// structurally implemented to laterally implemented.</para>
    /// </summary>
    /// <param name="result">Instance to act upon.</param>
    /// <param name="predicate">Predicate containing the conditions which are create an error state.</param>
    /// <param name="errorFactory">Factory to create the given error if the predicate evaluates to true.</param>
    /// <typeparam name="TValue">Type of the incoming result.</typeparam>
    /// <returns>The resultant Result of the function, or the current error if it fails.</returns>
    public static Result<TValue> FailIf<TValue>(this Result<TValue> result, Predicate<TValue> predicate, Func<ErrorDefinitionBase> errorFactory)
    {
        // A failed result passes through untouched and the predicate is not evaluated.
        if (result.IsFailure)
        {
            return result;
        }

        if (!predicate(result.Value!))
        {
            return result;
        }
        
        // Turned into a failure by the implicit operator.
        return errorFactory();
    }
    
    /// <summary>
    /// <para>This represents a method which will fail if the predicate is false.</para>
    /// <para>Purpose of the result container: The intent of the Result container is to convey whether the operations
    /// to be done are to be treated as a successful flow or a non-successful flow. This moves the error handling out
    /// from a lateral implementation to a structural one. </para>
    /// </summary>
    /// <param name="result">Instance to act upon.</param>
    /// <param name="predicate">Predicate containing the conditions which are create an error state.</param>
    /// <param name="errorFactory">Factory to create the given error if the predicate evaluates to false.</param>
    /// <typeparam name="TValue">Type of the incoming result.</typeparam>
    /// <returns>The resultant Result of the function, or the current error if it fails.</returns>
    public static Result<TValue> SuccessIf<TValue>(this Result<TValue> result, Predicate<TValue> predicate, Func<ErrorDefinitionBase> errorFactory)
    {
        // A failed result passes through untouched. The predicate and errorFactory run only on a
        // success.
        if (result.IsFailure)
        {
            return result;
        }
        
        return predicate(result.Value!)
            ? result
            : errorFactory();
    }
    
    /// <summary>
    /// <para>This represents a method which will fail if the predicate is false.</para>
    /// <para>Purpose of the result container: The intent of the Result container is to convey whether the operations
    /// to be done are to be treated as a successful flow or a non-successful flow. This moves the error handling out
    /// from a lateral implementation to a structural one. </para>
    /// </summary>
    /// <param name="result">Instance to act upon.</param>
    /// <param name="predicate">Predicate containing the conditions which are create an error state.</param>
    /// <param name="errorFactory">Factory to create the given error if the predicate evaluates to false.</param>
    /// <typeparam name="TValue">Type of the incoming result.</typeparam>
    /// <returns>The resultant Result of the function, or the current error if it fails.</returns>
    public static Result<TValue> SuccessIf<TValue>(this Result<TValue> result, Predicate<TValue> predicate, Func<TValue, ErrorDefinitionBase> errorFactory)
    {
        if (result.IsFailure)
        {
            return result;
        }
        
        // This overload passes the rejected value to errorFactory, so the message can describe it.
        return predicate(result.Value!)
            ? result
            : errorFactory(result.Value!);
    }
    
    /// <summary>
    /// <para>Indicates whether the Result is a success or fail and calls the corresponding inner function.</para>
    /// <para>Purpose of the result container: The intent of the Result container is to convey whether the operations
    /// to be done are to be treated as a successful flow or a non-successful flow.</para>
    /// </summary>
    /// <param name="result">Instance to act upon.</param>
    /// <param name="successFactory">Successful function to run.</param>
    /// <param name="errorFactory">Failure function to run.</param>
    /// <typeparam name="TValue">Type of the incoming result.</typeparam>
    /// <returns>The resultant Result of the function, or the current error if it fails.</returns>
    public static object Match<TValue>(
        this Result<TValue> result,
        Func<TValue?, object> successFactory,
        Func<ErrorDefinitionBase?, object> errorFactory) => result.IsSuccess ? successFactory(result.Value) : errorFactory(result.Error);
}
