using System.Collections.Generic;
using Assistant.Features;

namespace SystemConfigurationModule.配置项
{
   public class PatchItem:Item
    {
        /// <summary>
        /// 补丁名
        /// </summary>
        private List<string> _patchNames = new List<string>();
        public List<string> PatchNames
        {
            get
            {
                return _patchNames;
            }
            set
            {
                _patchNames = value;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="patchNames"></param>
        public PatchItem(List<string> patchNames)
        {
            // The list is stored by reference, so later changes by the caller affect the next
            // diagnosis.
            PatchNames = patchNames;
        }

        /// <summary>
        /// 重载Windows补丁检查项
        /// </summary>
        /// <returns>返回补丁是否已经完全安装的结果</returns>
        public override 配置项.接口.IResult Diagnose()
        {
            // The result of CheckWindowsPatchs is negated, so success means that call returned
            // false.
            return new Result(!QuickFixEngineering.CheckWindowsPatchs(_patchNames));
        }
    }
}
