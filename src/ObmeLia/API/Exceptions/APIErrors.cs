/*
 * Defines the exception types the API layer throws. Most of them pass a technical message to the
 * base Exception and set a read-only UserMessage category in the constructor, either DataError or
 * DeviceError, which catch sites can read without parsing text. Some carry extra data: a
 * validation error dictionary, a device-side message or a parsed firmware error response.
 * NoInternetException, VatNotValidException, UnexpectedErrorException, TokenExpiredException,
 * TaskCompletedException and UnassignDeviceException carry no UserMessage at all.
 */
using System;
using System.Collections.Generic;
using ObmeLia.API.Responses.Errors;
using ObmeLia.Enums;

namespace ObmeLia.API.Exceptions;

public class AlreadyAssignedDeviceException : Exception
{
    /// <summary>
    /// Fixed by the constructor to DataError; there is no setter, so the category cannot change
    /// after the exception is built.
    /// </summary>
    public UserFriendlyMessage UserMessage { get; }

    public AlreadyAssignedDeviceException(string technicalMessage) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DataError;
    }
}

public class CommonWrongMobileDataException : Exception
{
    public UserFriendlyMessage UserMessage { get; }

    public CommonWrongMobileDataException(string technicalMessage) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DataError;
    }
}

public class CommonWrongServerDataException : Exception
{
    public UserFriendlyMessage UserMessage { get; }

    /// <summary>
    /// Null when the string constructor is used; only the dictionary constructor fills it, so
    /// readers must check for null.
    /// </summary>
    public Dictionary<string, string>? ValidationErrors { get; }

    public CommonWrongServerDataException(string technicalMessage) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DataError;
    }

    /// <summary>
    /// The base Message is a fixed generic text here, so the per-field details are available only
    /// through ValidationErrors.
    /// </summary>
    public CommonWrongServerDataException(Dictionary<string, string> validationErrors) : base("Validation error occurred.")
    {
        UserMessage = UserFriendlyMessage.DataError;
        ValidationErrors = validationErrors;
    }
}

public class ControlledDeviceErrorException : Exception
{
    public UserFriendlyMessage UserMessage { get; }

    /// <summary>
    /// Kept apart from the technical message passed to the base, so a handler can show or log the
    /// device's own text on its own.
    /// </summary>
    public string DeviceMessage { get; }

    public ControlledDeviceErrorException(string technicalMessage, string deviceMessage) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DeviceError;
        DeviceMessage = deviceMessage;
    }
}

public class ControlledServerErrorException : Exception
{
    public UserFriendlyMessage UserMessage { get; }

    public ControlledServerErrorException(string technicalMessage) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DeviceError;
    }
}

public class CrcValidationException : Exception
{
    public UserFriendlyMessage UserMessage { get; }

    public CrcValidationException(string technicalMessage) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DeviceError;
    }
}

public class DataDeserializationException : Exception
{
    public UserFriendlyMessage UserMessage { get; }

    public DataDeserializationException(string technicalMessage) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DataError;
    }
}

public class DataSerializationException : Exception
{
    public UserFriendlyMessage UserMessage { get; }

    public DataSerializationException(string technicalMessage) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DataError;
    }
}

public class DeviceDataDeserializationException : Exception
{
    public UserFriendlyMessage UserMessage { get; }

    public DeviceDataDeserializationException(string technicalMessage) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DeviceError;
    }
}

public class DeviceNotFoundException : Exception
{
    public UserFriendlyMessage UserMessage { get; }

    public DeviceNotFoundException(string technicalMessage) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DataError;
    }
}

public class FirmWareDeviceException : Exception
{
    public UserFriendlyMessage UserMessage { get; }

    /// <summary>
    /// Holds the firmware error body alongside the technical message; it is whatever the caller
    /// passes in, null included.
    /// </summary>
    public FWErrorResponse DataResponse { get; }

    public FirmWareDeviceException(string technicalMessage, FWErrorResponse response) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DataError;
        DataResponse = response;
    }
}

public class NoInternetException : Exception
{
    /// <summary>
    /// A null message makes the base Exception fall back to its default text.
    /// </summary>
    public NoInternetException(string? message) : base(message)
    {
    }
}

public class SlipProtocolDataException : Exception
{
    public UserFriendlyMessage UserMessage { get; }

    public SlipProtocolDataException(string technicalMessage) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DataError;
    }
}

public class SlipProtocolDecodeException : Exception
{
    public UserFriendlyMessage UserMessage { get; }

    public SlipProtocolDecodeException(string technicalMessage) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DataError;
    }
}

public class SlipProtocolEncodeException : Exception
{
    public UserFriendlyMessage UserMessage { get; }

    public SlipProtocolEncodeException(string technicalMessage) : base(technicalMessage)
    {
        UserMessage = UserFriendlyMessage.DataError;
    }
}

public class TaskCompletedException : Exception
{
    /// <summary>
    /// Takes no arguments; every instance carries the same fixed message text.
    /// </summary>
    public TaskCompletedException() : base("Oppgaven er allerede ikke-utført.")
    {
    }
}

public class UnassignDeviceException : Exception
{
    /// <summary>
    /// Declared with new, so this property is seen only through an UnassignDeviceException
    /// reference; through an Exception reference, Message returns the base default text, since no
    /// message is passed to the base.
    /// </summary>
    public new AssignDeviceMessage Message { get; }

    public UnassignDeviceException(AssignDeviceMessage technicalMessage)
    {
        Message = technicalMessage;
    }
}

public class VatNotValidException : Exception
{
    /// <summary>
    /// Carries neither a message nor a UserMessage, so the exception type is its only signal.
    /// </summary>
    public VatNotValidException()
    {
    }
}

public class UnexpectedErrorException : Exception
{
    public UnexpectedErrorException(string? message) : base(message)
    {
    }
}

public class TokenExpiredException : Exception
{
    public TokenExpiredException() : base()
    {
    }
}
