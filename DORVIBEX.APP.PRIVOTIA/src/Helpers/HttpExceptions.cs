using System;

namespace DORVIBEX.APP.PRIVOTIA.Helpers
{
    // One exception per failed status that HttpService maps. Callers compare exact types, so none
    // derives from another; the message is the response body as the server sent it.

    public class BadRequestException : Exception
    {
        public BadRequestException(string message) : base(message) { }
    }

    public class UnauthorizedException : Exception
    {
        public UnauthorizedException(string message) : base(message) { }
    }

    public class ForbiddenException : Exception
    {
        public ForbiddenException(string message) : base(message) { }
    }

    public class NotFoundException : Exception
    {
        public NotFoundException(string message) : base(message) { }
    }

    public class ExpectationFailedException : Exception
    {
        public ExpectationFailedException(string message) : base(message) { }
    }

    public class InternalServerErrorException : Exception
    {
        public InternalServerErrorException(string message) : base(message) { }
    }

    public class InternalErrorException : Exception
    {
        public InternalErrorException(string message) : base(message) { }
    }
}
