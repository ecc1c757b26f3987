/*
 * Stand-in for the client-side editor's umeditor.config.js, which no registry serves here:
 * the default options that UM.getEditor (stubs/miniueditor/umeditor.js) starts from.
 */
window.UMEDITOR_CONFIG = {
    UMEDITOR_HOME_URL: "/miniueditor/",
    imageUrl: "/miniueditor/net/imageUp.ashx",
    imageFieldName: "upfile"
};
