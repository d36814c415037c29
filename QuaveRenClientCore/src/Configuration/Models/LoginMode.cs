/*
 * Lists the two login choices: username with password, or key number.
 */
namespace QuaveRen.Client.Core.Configuration.Models
{
    public enum LoginMode
    {
        UsernameAndPassword,
        KeyNumber
    }
}
