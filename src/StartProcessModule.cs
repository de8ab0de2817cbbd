/*
 * Defines the startup sequence by appending environment setup, table loading, module
 * initialization and login nodes in that order.
 */
using Qarth;

namespace SydaTia.Game
{
    public class StartProcessModule : AbstractStartProcess
    {
        protected override void InitExechuteContainer()
        {
            Append(new InitEnvironmentNode());
            Append(new LoadTableNode());
            Append(new InitModuleNode());
            Append(new LoginNode());
        }
    }
}
