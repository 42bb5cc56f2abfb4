/// <summary>
/// HTTP status classes whose integer values equal the standard codes 200, 400 and 500.
/// </summary>
public enum HttpSTATUS
{
    OK = 200,
    ClientError = 400,
    ServerError = 500
}
