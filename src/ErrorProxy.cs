/*
 * Declares an ErrorProxy class that has no members.
 */
using Think.Data.Exceptions;
using P31RestKit;

public class ErrorProxy
{
}
