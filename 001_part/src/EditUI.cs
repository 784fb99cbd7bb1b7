//英雄编辑主界面
public class EditUI : JalralinUICtrl
{
}
