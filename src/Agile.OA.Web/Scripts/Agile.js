// 列表: 把勾选行 (class 为隐藏字段 ID 的复选框) 的 Id 以 "|" 连接放入该隐藏字段.
function collect(field) {
    var ids = [], boxes = document.querySelectorAll('input.' + field + ':checked');
    for (var i = 0; i < boxes.length; i++) {
        ids.push(boxes[i].value);
    }
    document.getElementById(field).value = ids.join('|');
    return true;
}

// 打开选择对话框: 确定时所选 Id 放入本页的 field, 并按下 button.
function choose(url, field, button) {
    window.open(url + '?Field=' + field + '&Button=' + button, 'Choose', 'width=640,height=480');
    return false;
}

// 选择对话框的确定.
function chosen() {
    var query = new URLSearchParams(location.search);
    collect('Ids');
    opener.document.getElementById(query.get('Field')).value = document.getElementById('Ids').value;
    opener.document.getElementById(query.get('Button')).click();
    window.close();
}

// 树: 把勾选节点的值 (节点的提示即其 Id) 以 "|" 连接放入隐藏字段.
function collectNodes(tree, field) {
    var ids = [], boxes = document.querySelectorAll('#' + tree + ' input[type=checkbox]:checked');
    for (var i = 0; i < boxes.length; i++) {
        ids.push(boxes[i].title || boxes[i].parentNode.querySelector('a[title]').title);
    }
    document.getElementById(field).value = ids.join('|');
    return true;
}

// 公文: 先提交模板框架中的表单 (模板把字段值放入 Session), 再提交本页.
function submitFrame(button) {
    if (button.getAttribute('data-framed')) {
        return true;
    }
    var frame = document.getElementById('Template');
    frame.onload = function () {
        button.setAttribute('data-framed', '1');
        button.click();
    };
    frame.contentWindow.document.forms[0].submit();
    return false;
}

// 任务属性对话框的确定: 勾选的权限 ("id,name,type") 与每个控件的 "name,type,attribute", 以 "|" 连接, 交给设计器.
function chosenProperties() {
    var permissions = [], controls = [];
    var boxes = document.querySelectorAll('#Permissions input[type=checkbox]:checked');
    for (var i = 0; i < boxes.length; i++) {
        permissions.push(boxes[i].title);
    }
    var rows = document.querySelectorAll('tr.Control');
    for (var j = 0; j < rows.length; j++) {
        controls.push([rows[j].querySelector('span').textContent, rows[j].getAttribute('data-type'), rows[j].querySelector('select').value].join(','));
    }
    opener.setProperties(document.getElementById('Name').value, document.getElementById('Description').value, permissions.join('|'), controls.join('|'));
    window.close();
}
