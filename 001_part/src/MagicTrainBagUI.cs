//魔法训练背包界面
public class MagicTrainBagUI : JalralinUICtrl
{
}
