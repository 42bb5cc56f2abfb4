/// <summary>
/// Single-method contract invoked when a request has finished.
/// </summary>
public interface IRequest {
    void CompliteRequest();
}
