/// <summary>
/// Always returns a new AndroidValidator, whatever platform the code runs on.
/// </summary>
public static class ValidatorFactory
{
    public static BaseValidator GetValidator() {
        return new AndroidValidator();
    }
}
