/*
 * Stand-in for the client-side editor's umeditor.js, which no registry serves here.
 * UM.getEditor(id, option) takes the textarea with that id as the editing area, so the
 * form posts its value, and returns an editor object that holds the options.
 * No toolbar, no rich editing.
 */
window.UM = window.UM || {};
UM.instances = {};
UM.getEditor = function (id, option) {
    if (!UM.instances[id]) {
        var options = {}, key;
        for (key in window.UMEDITOR_CONFIG || {}) { options[key] = window.UMEDITOR_CONFIG[key]; }
        for (key in option || {}) { options[key] = option[key]; }
        UM.instances[id] = { id: id, textarea: document.getElementById(id), options: options };
    }
    return UM.instances[id];
};
