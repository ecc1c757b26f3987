/*
 * Server control that writes a textarea plus the scripts and stylesheet that turn it into a
 * rich-text editor in the browser. Property setters store their values in ViewState, and most also
 * copy them into the options dictionary. In OnPreRender, UEditorPublic.GetConfigString turns that
 * dictionary into a JavaScript object literal, which a per-instance startup script passes to
 * UM.getEditor. Render writes only the textarea, named by ClientID, so on postback Text reads the
 * edited HTML back from that form field. options is an ordinary field, so it holds only values
 * whose setters ran during the current request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MiniUEditorControl;

namespace MiniUEditorControl
{
    /// <summary>
    /// The toolbox attribute sets the tag written when the control is dropped onto a page, and Text
    /// is the property the designer selects by default.
    /// </summary>
    [ToolboxData("<{0}:UEditor runat=server></{0}:UEditor>")]
    [Description("UEditorControl.UEditor"),DefaultProperty("Text")]
    public class UEditor : Panel
    {
        #region html编辑的值

        [Browsable(true), Description("编辑器中的HTML文本"), Category("常规设置项目")]
        public string Text
        {
            get
            {
                var text = string.Empty;
                // On first load and in the designer the value comes from ViewState; on postback it
                // is whatever the browser posted for the textarea.
                if (DesignMode || !Page.IsPostBack)
                {
                    // The ViewState key has ClientID appended, so a control whose ClientID is
                    // ctl00_ed uses the key Textctl00_ed.
                    text = (string)ViewState["Text"+ClientID];                    
                }
                else
                {
                    // Reads the value posted under ClientID, which is the name Render gives the
                    // textarea.
                    text = Page.Request[ClientID];
                }

                // A missing value in either source becomes an empty string, so callers never
                // receive null.
                if (text != null) return text;
                return string.Empty;
            }
            set { ViewState["Text"+ClientID] = value; }
        } 
        #endregion

        #region 资源目录（ScriptPath）
        /// <summary>
        /// 资源目录路径
        /// </summary>
        [Browsable(true), Category("常规设置项目"), DefaultValue("/miniueditor/"), Description("资源目录相对路径")]
        public string ScriptPath
        {
            get
            {
                object obj = ViewState["ScriptPath"];
                string text = Convert.ToString(obj);
                // A leading tilde is removed because OnPreRender adds its own, so ~/editor/
                // becomes /editor/. An unset or empty value falls back to /miniueditor/. The
                // result is used as a prefix for file names, so it should begin and end with a
                // slash.
                if (!string.IsNullOrEmpty(text) && text.IndexOf('~') == 0)
                {
                    text = text.Remove(0, 1);
                }
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
                return "/miniueditor/";
            }
            set { ViewState["ScriptPath"] = value; }
        } 
        #endregion

        #region  表单提交的名称
        /// <summary>
        /// 表单提交时获取编辑器内容的所用名称参数
        /// </summary>

        [Browsable(true), Category("常规设置项目"), Description("提交表单时，服务器获取编辑器提交内容的所用的参数，多实例时可以给容器name属性，会将name给定的值最为每个实例的键值，不用每次实例化的时候都设置这个值")]
        public string TextArea
        {
            get
            {
                Object obj = ViewState["TextArea"];
                if (obj == null)
                {
                    // When unset this returns ClientID, and that default is not placed in options.
                    return ClientID;
                }
                return (string)obj;
            }
            set
            {
                ViewState["TextArea"] = value;
                // Only non-empty strings reach options, under the lowercase key textarea.
                if (value != null && !string.IsNullOrEmpty(value))
                {
                    options["textarea"] = value;
                }
            }
        }
        #endregion

        #region 主题（theme）
        /// <summary>
        /// default/darkestblue/blue/green/orange/pink/red/yellow/dark
        /// </summary>
        [Browsable(true), Category("常规设置项目"), DefaultValue("default"), Description("主题配置项,默认是default。有需要的话也可以使用如下这样的方式来自动多主题切换，当然，前提条件是themes文件夹下存在对应的主题文件：现有如下皮肤:default")]
        public string Theme
        {
            get
            {
                Object obj = ViewState["theme"];
                if (obj == null)
                {
                    // Defaults returned by getters are never added to options, so an unset Theme
                    // contributes no theme entry to the emitted option object.
                    return "default";
                }
                return (string)obj;
            }
            set
            {
                ViewState["theme"] = value;
                if (value != null && !string.IsNullOrEmpty(value))
                {
                    options["theme"] = value;
                }
            }
        }
        #endregion

        #region 编辑器配置路径（editorPath）

        [Browsable(true), Category("常规设置项目"), Description("为编辑器实例添加一个路径，这个不能被注释")]
        public string UMEDITOR_HOME_URL
        {
            get
            {
                Object obj = ViewState["UMEDITOR_HOME_URL"];
                if (obj == null)
                {
                    // This default is only returned by the getter and never reaches options.
                    return "URL";
                }
                return (string)obj;
            }
            set
            {
                ViewState["UMEDITOR_HOME_URL"] = value;
                if (value != null && !string.IsNullOrEmpty(value))
                {
                    options["UMEDITOR_HOME_URL"] = value;
                }
            }
        }
        #endregion

        #region 初始化编辑器的内容（initialContent）
        /// <summary>
        /// 初始化编辑器的内容
        /// </summary>
        [Browsable(true), Category("常规设置项目"), DefaultValue("欢迎使用UMEDITOR!"), Description("初始化编辑器的内容,也可以通过textarea/script给值")]
        public string InitialContent
        {
            get
            {
                Object obj = ViewState["initialContent"];
                if (obj == null)
                {
                    return "欢迎使用UMEDITOR!";
                }
                return Convert.ToString(obj);
            }
            set
            {
                ViewState["initialContent"] = value;
                Object obj = ViewState["initialContent"];
                // Unlike most string properties here, any non-null value, even an empty string, is
                // copied to options, and GetConfigString emits an empty string as ''.
                if (obj != null)
                {
                    options["initialContent"] = value;
                }
            }
        }

        #endregion

        #region 默认显示编辑器（IsShow）
        /// <summary>
        /// 默认显示编辑器
        /// </summary>
        [Browsable(true), Category("常规设置项目"), DefaultValue(true), Description("默认显示编辑器")]
        public bool IsShow
        {
            get
            {
                Object obj = ViewState["isShow"];
                if (obj == null)
                {
                    return true;
                }
                return (bool)obj;
            }
            set
            {
                ViewState["isShow"] = value;
                // A boxed bool read back from ViewState is never null, so every assignment, false
                // included, is recorded in options. A later assignment in the same request
                // overwrites the entry.
                Object obj = ViewState["isShow"];
                if (obj != null)
                {
                    options["isShow"] = value;
                }
            }
        }
        #endregion

        #region 初始化时是否让编辑器获得焦点（focus）
        /// <summary>
        /// 焦点
        /// </summary>
        [Browsable(true), Category("常规设置项目"), DefaultValue(true), Description("初始化时，是否让编辑器获得焦点true或false")]
        public Boolean Focus
        {
            get
            {
                Object obj = ViewState["focus"];
                if (obj == null)
                {
                    return true;

                }
                return (bool)obj;
            }
            set
            {
                ViewState["focus"] = value;
                Object obj = ViewState["focus"];
                if (obj != null)
                {
                    // Recorded under focus and emitted as a bare true or false.
                    options["focus"] = value;
                }
            }
        }
        #endregion

        #region 是否开启表情本地化（emotionLocalization）
        /// <summary>
        /// 是否开启表情本地化，默认关闭。若要开启请确保emotion文件夹下包含官网提供的images表情文件夹
        /// </summary>
        [Browsable(true), Category("常规设置项目"), DefaultValue(false), Description("是否开启表情本地化，默认关闭。若要开启请确保emotion文件夹下包含官网提供的images表情文件夹")]
        public Boolean EmotionLocalization
        {
            get
            {
                Object obj = ViewState["emotionLocalization"];
                if (obj == null)
                {
                    return false;
                }
                // The cast needs a stored bool, which is what the setter writes under this key.
                return (bool)obj;
            }
            set
            {
                ViewState["emotionLocalization"] = value;
                Object obj = ViewState["emotionLocalization"];
                if (obj != null)
                {
                    options["emotionLocalization"] = value;
                }
            }
        }
        #endregion

        #region getContent时，是否删除空的inlineElement节点（包括嵌套的情况）（autoClearEmptyNode）
        /// <summary>
        /// getContent时，是否删除空的inlineElement节点（包括嵌套的情况）
        /// </summary>
        [Browsable(true), Category("常规设置项目"), DefaultValue(false), Description("getContent时，是否删除空的inlineElement节点（包括嵌套的情况）")]
        public Boolean AutoClearEmptyNode
        {
            get
            {
                Object obj = ViewState["autoClearEmptyNode"];
                if (obj == null)
                {
                    return false;
                }
                return (bool)obj;
            }
            set
            {
                ViewState["autoClearEmptyNode"] = value;
                Object obj = ViewState["autoClearEmptyNode"];
                if (obj != null)
                {
                    // ViewState key and option key match here, both autoClearEmptyNode.
                    options["autoClearEmptyNode"] = value;
                }
            }
        }
        #endregion

        #region 浮动时工具栏距离浏览器顶部的高度（topOffset）
        /// <summary>
        /// 浮动时工具栏距离浏览器顶部的高度
        /// </summary>
        [Browsable(true), Category("常规设置项目"), DefaultValue(30), Description("浮动时工具栏距离浏览器顶部的高度，用于某些具有固定头部的页面")]
        public int TopOffset
        {
            get
            {
                Object obj = ViewState["topOffset"];
                if (obj == null)
                {
                    return 30;
                }
                return (int)obj;
            }
            set
            {
                ViewState["topOffset"] = value;
                Object obj = ViewState["topOffset"];
                if (obj != null)
                {
                    // Written bare because its text is all digits. A negative value fails that
                    // test and is emitted quoted instead, for example '-10'.
                    options["topOffset"] = value;
                }
            }
        }
        #endregion

        #region 初始化编辑器宽度（initialFrameWidth）
        /// <summary>
        /// 初始化编辑器宽度,默认700
        /// </summary>
        [Browsable(true), Category("常规设置项目"), DefaultValue(700), Description("初始化编辑器宽度,默认700")]
        public int InitialFrameWidth
        {
            get
            {
                Object obj = ViewState["initialFrameWidth"];
                if (obj == null)
                {
                    return 700;
                }
                // The key is shared with Width, whose setter stores a Unit; its Value is truncated
                // to int, so Width = Unit.Pixel(500) reads back as 500 and a width of 80% reads
                // back as 80.
                return obj is Unit ? (int)((Unit)obj).Value : (int)obj;
            }
            set
            {
                ViewState["initialFrameWidth"] = value;
                Object obj = ViewState["initialFrameWidth"];
                if (obj != null)
                {
                    // Assigning Width instead writes only ViewState, so a width given through
                    // Width never reaches options.
                    options["initialFrameWidth"] = value;
                }
            }
        }
        #endregion

        #region 初始化编辑器高度（initialFrameHeight）
        /// <summary>
        /// 初始化编辑器高度,默认320
        /// </summary>
        [Browsable(true), Category("常规设置项目"), DefaultValue(320), Description("初始化编辑器高度,默认320")]
        public int InitialFrameHeight
        {
            get
            {
                Object obj = ViewState["initialFrameHeight"];
                if (obj == null)
                {
                    return 320;
                }
                // Same sharing and conversion as InitialFrameWidth, here with Height.
                return obj is Unit ? (int)((Unit)obj).Value : (int)obj;
            }
            set
            {
                ViewState["initialFrameHeight"] = value;
                Object obj = ViewState["initialFrameHeight"];
                if (obj != null)
                {
                    // Assigning Height instead leaves options untouched, so only this setter sends
                    // a height to the client.
                    options["initialFrameHeight"] = value;
                }
            }
        }
        #endregion

        #region  最多可以回退的次数（maxUndoCount）

        [Browsable(true), Category("常规设置项目"), DefaultValue(20), Description("最多可以回退的次数")]
        public uint MaxUndoCount
        {
            get
            {
                Object obj = ViewState["MaxUndoCount"];
                if (obj == null)
                {
                    return 20;
                }
                // The cast needs exactly a boxed uint, which the setter stores. The ViewState key
                // MaxUndoCount differs in case from the option key maxUndoCount.
                return (uint)obj;
            }
            set
            {
                ViewState["MaxUndoCount"] = value;
                Object obj = ViewState["MaxUndoCount"];
                if (obj != null)
                {
                    options["maxUndoCount"] = value;
                }
            }
        }
        #endregion

        #region 当输入的字符数超过该值时，保存一次现场（maxInputCount）
        /// <summary>
        /// 当输入的字符数超过该值时，保存一次现场
        /// </summary>
        [Browsable(true), Category("常规设置项目"), DefaultValue(20), Description("当输入的字符数超过该值时，保存一次现场")]
        public uint MaxInputCount
        {
            get
            {
                Object obj = ViewState["maxInputCount"];
                if (obj == null)
                {
                    return 20;
                }
                // Same uint rule as MaxUndoCount; here the ViewState key and the option key are
                // both maxInputCount.
                return (uint)obj;
            }
            set
            {
                ViewState["maxInputCount"] = value;
                Object obj = ViewState["maxInputCount"];
                if (obj != null)
                {
                    options["maxInputCount"] = value;
                }
            }
        }
        #endregion

        #region 图片修正地址，引用了fixedImagePath,如有特殊需求，可自行配置（imagePath）
        /// <summary>
        /// 图片修正地址，引用了fixedImagePath,如有特殊需求，可自行配置,
        /// </summary>
        [Browsable(true), Category("上传图片相关配置"), Description("图片修正地址，引用了fixedImagePath,如有特殊需求，可自行配置")]
        public String ImagePath
        {
            get
            {
                Object obj = ViewState["imagePath"];
                if (obj == null)
                {
                    return ("");
                }
                return (string)obj;
            }
            set
            {
                ViewState["imagePath"] = value;
                if (value != null && !string.IsNullOrEmpty(value))
                {
                    string text = value;
                    // ViewState keeps the text as assigned, while options gets it with a leading
                    // tilde removed, so ~/upload/ is stored as is and sent as /upload/.
                    if (!string.IsNullOrEmpty(text) && text.IndexOf('~') == 0)
                    {
                        text = text.Remove(0, 1);
                    }
                    options["imagePath"] = (string.IsNullOrEmpty(text) ? "" : text);
                }
            }
        }
        #endregion

        #region 图片上传提交地址（imageUrl）
        /// <summary>
        /// 图片上传提交地址
        /// </summary>
        [Browsable(true), Category("上传图片相关配置"), DefaultValue("URL+\"net/imageUp.ashx\""), Description("图片上传提交地址")]
        public String ImageUrl
        {
            get
            {
                Object obj = ViewState["imageUrl"];
                if (obj == null)
                {
                    // Returned as literal text when unset and not sent to the client.
                    return ("URL+\"net/imageUp.ashx\"");
                }
                return (string)obj;
            }
            set
            {
                ViewState["imageUrl"] = value;
                if (value != null && !string.IsNullOrEmpty(value))
                {
                    string text = value;
                    // Same tilde handling as ImagePath: only the value sent in options loses its
                    // leading tilde.
                    if (!string.IsNullOrEmpty(text) && text.IndexOf('~') == 0)
                    {
                        text = text.Remove(0, 1);
                    }
                    options["imageUrl"] = (string.IsNullOrEmpty(text) ? "" : text);
                }
            }
        }
        #endregion

        #region 图片数据的key（imageFieldName）
        /// <summary>
        /// 图片数据的key，若此处修改，需要在后台对应文件修改对应参数
        /// </summary>
        [Browsable(true), Category("上传图片相关配置"), DefaultValue("upfile"), Description("图片数据的key,若此处修改，需要在后台对应文件修改对应参数")]
        public String ImageFieldName
        {
            get
            {
                Object obj = ViewState["ImageFieldName"];
                if (obj == null)
                {
                    return ("upfile");
                }
                return Convert.ToString(obj);
            }
            set
            {
                ViewState["ImageFieldName"] = value;
                // Any non-null value, including an empty string, is sent, under the option key
                // imageFieldName.
                Object obj = ViewState["ImageFieldName"];
                if (obj != null)
                {
                    options["imageFieldName"] = value;
                }
            }
        }
        #endregion

        #region 工具栏上的所有的功能按钮和下拉框，可以在new编辑器的实例时选择自己需要的从新定义（toolbars）
        /// <summary>
        /// 工具栏上的所有的功能按钮和下拉框，可以在new编辑器的实例时选择自己需要的从新定义
        /// </summary>
        [Browsable(true), Category("编辑器界面配置"), Description("工具栏上的所有的功能按钮和下拉框，可以在new编辑器的实例时选择自己需要的从新定义")]
        public String Toolbars
        {
            get
            {
                Object obj = ViewState["Toolbars"];
                if (obj == null)
                {
                    return ("");
                }
                return (string)obj;
            }
            set
            {
                ViewState["Toolbars"] = value;
                if (value != null && !string.IsNullOrEmpty(value))
                {
                    // The option key is toolbar, which GetConfigString writes without quotes or
                    // escaping, so the value must already be a JavaScript expression such as an
                    // array literal.
                    options["toolbar"] = value;
                }
            }
        }
        #endregion

        #region 工具栏浮动（AutoFloatEnabled）
        /// <summary>
        /// 工具栏浮动
        /// </summary>
        [Browsable(true), Category("编辑器界面配置"), DefaultValue(false), Description("工具栏浮动")]
        public Boolean AutoFloatEnabled
        {
            get
            {
                Object obj = ViewState["AutoFloatEnabled"];
                if (obj == null)
                {
                    return false;
                }
                return (bool)obj;
            }
            set
            {
                // The ViewState key is AutoFloatEnabled, but only the option key autoFloatEnabled
                // reaches the client.
                ViewState["AutoFloatEnabled"] = value;
                Object obj = ViewState["AutoFloatEnabled"];
                if (obj != null)
                {
                    options["autoFloatEnabled"] = value;
                }
            }
        }
        #endregion

        #region 是否开启初始化时即全屏，默认关闭（fullscreen）
        /// <summary>
        /// 是否开启初始化时即全屏，默认关闭
        /// </summary>
        [Browsable(true), Category("编辑器界面配置"), DefaultValue(false), Description("是否开启初始化时即全屏，默认关闭")]
        public Boolean Fullscreen
        {
            get
            {
                Object obj = ViewState["fullscreen"];
                if (obj == null)
                {
                    return false;
                }
                return (bool)obj;
            }
            set
            {
                ViewState["fullscreen"] = value;
                Object obj = ViewState["fullscreen"];
                if (obj != null)
                {
                    options["fullscreen"] = value;
                }
            }
        }
        #endregion

        #region 是否只读（readonly）
        /// <summary>
        /// 是否只读，true为只读；false为编辑模式
        /// </summary>
        [Browsable(true), Category("编辑器界面配置"), DefaultValue(false), Description("是否只读")]
        public Boolean IsReadonly
        {
            get
            {
                Object obj = ViewState["readonly"];
                if (obj == null)
                {
                    return false;
                }
                return (bool)obj;
            }
            set
            {
                ViewState["readonly"] = value;
                Object obj = ViewState["readonly"];
                if (obj != null)
                {
                    // Sent as readonly: true makes the editor read-only and false keeps edit mode.
                    options["readonly"] = value;
                }
            }
        }
        #endregion

        #region 编辑器高度（initialFrameHeight）
        /// <summary>
        /// 编辑器高度
        /// </summary>
        [Browsable(true), Category("编辑器界面配置"), DefaultValue("200"), Description("编辑器高度")]
        public override Unit Height
        {
            get
            {
                object obj = ViewState["initialFrameHeight"];
                if (obj == null)
                {
                    return (new Unit(200));
                }
                // The shared key may hold an int from InitialFrameHeight or a Unit from this
                // setter, and an int n becomes a pixel Unit of n. When unset this returns 200,
                // while InitialFrameHeight returns 320.
                return obj is int ? new Unit((int)obj) : (Unit)obj;
            }
            set
            {
                // Stores a Unit only and does not update options.
                ViewState["initialFrameHeight"] = value;
            }
        }
        #endregion

        #region 编辑器宽度（initialFrameWidth）
        /// <summary>
        /// 编辑器宽度
        /// </summary>
        [Browsable(true), Category("编辑器界面配置"), DefaultValue("700"), Description("编辑器宽度")]
        public override Unit Width
        {
            get
            {
                object obj = ViewState["initialFrameWidth"];
                if (obj == null)
                {
                    return (new Unit(700));
                }
                // Same conversion as Height. When unset it returns 700, the same as
                // InitialFrameWidth.
                return obj is int ? new Unit((int)obj) : (Unit)obj;
            }
            set
            {
                ViewState["initialFrameWidth"] = value;
            }
        }

        #endregion

        #region editor的z - index值（zIndex）
        /// <summary>
        /// 控件编辑器z - index的基数
        /// </summary>
        [Browsable(true), Category("编辑器界面配置"), DefaultValue("999"), Description("控件编辑器z-index的基数")]
        public String ZIndex
        {
            get
            {
                Object obj = ViewState["zIndex"];
                if (obj == null)
                {
                    return ("999");
                }
                return Convert.ToString(obj);
            }
            set
            {
                ViewState["zIndex"] = value;
                // Null is skipped but an empty string is sent. A digits-only value such as 999 is
                // emitted as a number.
                if (value != null)
                {
                    options["zIndex"] = value;
                }
            }
        }
        #endregion

        #region 是否自动增长（autoHeightEnabled）
        /// <summary>
        /// 自适应高度
        /// </summary>
        [Browsable(true), Category("编辑器界面配置"), DefaultValue(false), Description("让编辑器的编辑框部分可以随着编辑内容的增加而自动长高")]
        public Boolean AutoHeightEnabled
        {
            get
            {
                Object obj = ViewState["AutoHeightEnabled"];
                if (obj == null)
                {
                    return false;
                }
                return (bool)obj;
            }
            set
            {
                ViewState["AutoHeightEnabled"] = value;
                Object obj = ViewState["AutoHeightEnabled"];
                if (obj != null)
                {
                    options["autoHeightEnabled"] = value;
                }
            }
        }
        #endregion

        #region 是否允许拖放图片到编辑区域，上传并插入（dropFileEnabled）
        /// <summary>
        /// 图片允许拖放
        /// </summary>
        [Browsable(true), Category("编辑器界面配置"), DefaultValue(true), Description("是否允许拖放图片到编辑区域，上传并插入,默认true")]
        public Boolean DropFileEnabled
        {
            get
            {
                Object obj = ViewState["DropFileEnabled"];
                if (obj == null)
                {
                    return true;
                }
                return (bool)obj;
            }
            set
            {
                ViewState["DropFileEnabled"] = value;
                Object obj = ViewState["DropFileEnabled"];
                if (obj != null)
                {
                    // Sent as dropFileEnabled; because the getter default is not sent, only an
                    // explicit assignment appears in the option object.
                    options["dropFileEnabled"] = value;
                }
            }
        }
        #endregion

        #region 是否允许点击文件拖拽改变大小（imageScaleEnabled）
        /// <summary>
        /// 允许图片缩放
        /// </summary>
        [Browsable(true), Category("编辑器界面配置"), DefaultValue(true), Description("是否允许点击文件拖拽改变大小,默认true")]
        public Boolean ImageScaleEnabled
        {
            get
            {
                Object obj = ViewState["ImageScaleEnabled"];
                if (obj == null)
                {
                    return true;
                }
                return (bool)obj;
            }
            set
            {
                ViewState["ImageScaleEnabled"] = value;
                Object obj = ViewState["ImageScaleEnabled"];
                if (obj != null)
                {
                    options["imageScaleEnabled"] = value;
                }
            }
        }
        #endregion

        #region 提交到后台的数据是否包含整个html字符串（allHtmlEnabled）
        /// <summary>
        /// 提交到后台的数据是否包含整个html字符串
        /// </summary>
        [Browsable(true), Category("编辑器界面配置"), DefaultValue(false), Description("提交到后台的数据是否包含整个html字符串,默认false")]
        public Boolean AllHtmlEnabled
        {
            get
            {
                Object obj = ViewState["AllHtmlEnabled"];
                if (obj == null)
                {
                    return false;
                }
                return (bool)obj;
            }
            set
            {
                ViewState["AllHtmlEnabled"] = value;
                Object obj = ViewState["AllHtmlEnabled"];
                if (obj != null)
                {
                    options["allHtmlEnabled"] = value;
                }
            }
        }
        #endregion

        #region 自动同步编辑器要提交的数据（autoSyncData）
        /// <summary>
        /// 自动同步编辑器要提交的数据
        /// </summary>
        [Browsable(true), Category("编辑器界面配置"), DefaultValue(false), Description("自动同步编辑器要提交的数据,默认true")]
        public Boolean AutoSyncData
        {
            get
            {
                Object obj = ViewState["AutoSyncData"];
                if (obj == null)
                {
                    return false;
                }
                return (bool)obj;
            }
            set
            {
                ViewState["AutoSyncData"] = value;
                Object obj = ViewState["AutoSyncData"];
                if (obj != null)
                {
                    // The description mentions a true default, but the getter returns false when
                    // unset; either way, only an assigned value is sent.
                    options["autoSyncData"] = value;
                }
            }
        }
        #endregion

        #region ie下的链接自动监测（autourldetectinie）
        /// <summary>
        /// ie下的链接自动监测,默认false
        /// </summary>
        [Browsable(true), Category("编辑器界面配置"), DefaultValue(false), Description("ie下的链接自动监测,默认false")]
        public Boolean Autourldetectinie
        {
            get
            {
                Object obj = ViewState["Autourldetectinie"];
                if (obj == null)
                {
                    return false;
                }
                return (bool)obj;
            }
            set
            {
                ViewState["Autourldetectinie"] = value;
                Object obj = ViewState["Autourldetectinie"];
                if (obj != null)
                {
                    // Recorded under the lowercase key autourldetectinie.
                    options["autourldetectinie"] = value;
                }
            }
        }
        #endregion

        #region 需要引用的资源的路径
        /// <summary>
        /// Each {0} is filled with the resolved resource folder and joined without a separator, so
        /// the folder must end with a slash; /miniueditor/ gives /miniueditor/umeditor.js.
        /// </summary>
        readonly string editor_css = "{0}themes/default/css/umeditor.min.css";
        readonly string editor_config = "{0}umeditor.config.js";
        readonly string jquery = "{0}jquery.js";
        readonly string editor_all = "{0}umeditor.js";
        #endregion
        #region 将编辑器设置的属性值转化输出存储
        /// <summary>
        /// Filled by property setters and read once in OnPreRender. It is not saved in ViewState,
        /// so values set in an earlier request are absent unless they are set again.
        /// </summary>
        Dictionary<string, object> options = new Dictionary<string, object>();
        /// <summary>
        /// {{{2}}} formats to the option list inside braces, {1} (the server ID) becomes the script
        /// variable name and {0} (the ClientID) names the textarea. For example, ID ed, ClientID
        /// ctl00_ed and theme blue give var option = {theme:'blue'}; var ed =
        /// UM.getEditor('ctl00_ed',option);.
        /// </summary>
        readonly string editor_init = @"
        <script type=""text/javascript""> 
                var option = {{{2}}};
                var {1} = UM.getEditor('{0}',option);
        </script>
        ";
        #endregion

        #region 文本域编辑器的渲染模块
        /// <summary>
        /// Writes a single textarea whose name and id are ClientID in place of the Panel's own
        /// markup. Text is HTML-encoded so stored markup is sent as escaped text content, and Width
        /// and Height render through Unit.ToString, for example 700px.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            //只输出文本域，不输出Panel自身的div

            writer.Write(
                @"<textarea name=""{0}"" id=""{0}"" rows=""4"" cols=""40"" style=""width: {1}; height: {2}"" wrap=""virtual"">{3}</textarea>",
                ClientID, Width, Height, HttpUtility.HtmlEncode(Text)
                );
        }
        #endregion

        #region 编辑器的加载及协调机制
        protected override void OnPreRender(EventArgs e)
        {
            #region 初始化必备的css,js文件
            base.OnPreRender(e);
            Attributes.CssStyle.Add(HtmlTextWriterStyle.Width, Width.ToString());
            Attributes.CssStyle.Add(HtmlTextWriterStyle.Height, Height.ToString());
            ClientScriptManager manage = Page.ClientScript;
            // ScriptPath never starts with a tilde, so prefixing one makes it app-relative: with
            // ScriptPath /miniueditor/ and the application at /site, path becomes
            // /site/miniueditor/.
            string path = ResolveUrl("~" + ScriptPath);
            #region 加载css
            //链接至 URL 指定的 CSS 样式表
           
            HtmlLink css = new HtmlLink();
            css.Attributes.Add("type", "text/css");
            css.Attributes.Add("rel", "stylesheet");
            string p_css=string.Format(editor_css, path);
            css.Attributes.Add("href", p_css);
            // Page.Header is only available when the page has a head with runat=server. The
            // stylesheet link is added once for each editor instance, not shared between them.
            Page.Header.Controls.Add(css);
            #endregion

            string p_jq = string.Format(jquery, path);//jquery
            // The includes are registered jQuery first, then the config script, then the editor
            // script, and are emitted in that order. A key already registered is skipped, so
            // several editors on one page share one copy.
            if (!manage.IsClientScriptIncludeRegistered("jquery"))
            {
                manage.RegisterClientScriptInclude(this.GetType(),"jquery", p_jq);
            }
            string p_c = string.Format(editor_config, path);
            if (!manage.IsClientScriptIncludeRegistered("editor_config"))
            {
                manage.RegisterClientScriptInclude(this.GetType(), "editor_config", p_c);
            }
            string p_a = string.Format(editor_all, path);
            if (!manage.IsClientScriptIncludeRegistered("editor_all"))
            {
                manage.RegisterClientScriptInclude(this.GetType(), "editor_all", p_a);
            }
            #endregion

            #region 构建编辑器初始化参数：编辑器配置文件中的参数以及引入编辑器js文件的参数

            #region 将实例的属性集合转化为字符串
            // The startup key includes ClientID so every editor instance gets its own
            // initialization. The false argument leaves the script tags to the template, which
            // already contains them.
            string p_init = string.Format(editor_init, ClientID, ID, UEditorPublic.GetConfigString(options));
            #endregion

            //注册编辑器初始化脚本键为编辑器客户端ID 所确定的唯一键
            manage.RegisterStartupScript(this.GetType(), "editor_init" + ClientID, p_init, false);
            #endregion
        } 
        #endregion
    }

    /// <summary>
    /// 对将编辑器配置参数设置为字符串格式的公共方法类
    /// </summary>
    public static class UEditorPublic
    {
        /// <summary>
        /// 拼接属性为获取字符串（属性名，属性值）
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public static string GetConfigString(Dictionary<string, object> options)
        {
            // Builds comma-separated key:value pairs in the dictionary's enumeration order; the
            // editor_init template supplies the surrounding braces.
            StringBuilder sb = new StringBuilder();
            foreach (string item in options.Keys)
            {
                sb.Append(item);
                sb.Append(":");
                // toolbar is copied raw so a JavaScript array expression stays unquoted.
                if (item == "toolbar")
                {
                    sb.Append(options[item]);
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(options[item]),
                    @"^[0-9]+$|^true$|^false$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    // Digits-only text, or true/false in any case, is written bare and lowercased:
                    // a bool true becomes True through Convert.ToString and is written as true,
                    // and 30 stays 30.
                    sb.Append(options[item].ToString().ToLower());
                }
                else
                {
                    // Anything else, including negatives, decimals and empty strings, is
                    // single-quoted after JavaScriptStringEncode escapes characters that would
                    // otherwise break the literal.
                    sb.Append("'");
                    sb.Append(HttpUtility.JavaScriptStringEncode(Convert.ToString(options[item])));
                    sb.Append("'");
                }
                sb.Append(",");
            }

            var t = sb.ToString();
            // Drops the trailing comma after the last pair, so theme:'blue',topOffset:30, becomes
            // theme:'blue',topOffset:30.
            if (!string.IsNullOrEmpty(t) && t.LastIndexOf(',') > 0)
            {
                t = t.Remove(t.Length - 1);
            }
            // With no options the result is empty, and the script becomes var option = {};.
            if (string.IsNullOrEmpty(t))
            {
                return "";
            }
            return t;
        }
    }
}
