/// <summary>
/// HTTP methods a task can use; NetworkOperate serves only these two.
/// </summary>
public enum HttpMethod
{
    Get,
    Post
}
