/// <summary>
/// Main config from the server (JsonLoader.ParseConfig): version, redirect and validation links
/// and the demo flag.
/// </summary>
public class Config
{
    public int configVersion;
    public int countValidations;
    public string redirect;
    public string autolog;
    public string validationUrl;
    public string successUrl;
    public bool isDemo;
    public bool isValidation;
    public bool sourceModule;
}
