// Stands in for the ONE store IAP SDK's response model.
public class IapResponse
{
    public class Response
    {
    }
}
