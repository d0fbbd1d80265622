// 工作流程设计器: 任务为 v:oval (起始 Initial / 完成 Completed) 与 v:roundrect, 转换为 v:line.
var selected = null, joining = null;

function value(id) {
    return document.getElementById(id).value;
}

function show(message) {
    document.getElementById('Message').textContent = message;
}

function addTask(shape, kind) {
    var name = prompt('任务名称');
    if (name) {
        var task = document.createElement('v:' + shape);
        task.id = 'task' + new Date().getTime();
        task.className = kind;
        task.textContent = name;
        document.getElementById('Diagram').appendChild(task);
    }
}

function connect() {
    joining = selected;
    show(joining ? '请点击目标任务' : '请先选择任务');
}

// 点击任务: 选中它, 或作为连接的目标.
document.addEventListener('click', function (e) {
    var task = e.target, tag = task.tagName.toLowerCase();
    if (tag == 'v:oval' || tag == 'v:roundrect') {
        if (joining && joining != task) {
            var line = document.createElement('v:line');
            line.setAttribute('fromelement', joining.id);
            line.setAttribute('toelement', task.id);
            line.textContent = joining.textContent + ' → ' + task.textContent;
            document.getElementById('Diagram').appendChild(line);
            show('');
        }
        joining = null;
        if (selected) {
            selected.style.background = '';
        }
        selected = task;
        selected.style.background = '#ffd';
    }
});

function properties() {
    if (selected) {
        var query = [['Name', selected.textContent], ['Description', selected.title], ['Permissions', selected.getAttribute('permissions')],
            ['Controls', selected.getAttribute('controls')], ['Template', value('Template')]].map(function (p) {
                return p[0] + '=' + encodeURIComponent(p[1] || '');
            });
        window.open('ChooseWorkflowProperty.aspx?' + query.join('&'), 'Properties', 'width=640,height=600,scrollbars=yes');
    }
}

// 任务属性对话框交回的属性.
function setProperties(name, description, permissions, controls) {
    selected.textContent = name;
    selected.title = description;
    selected.setAttribute('permissions', permissions);
    selected.setAttribute('controls', controls);
}

function saveDefinition() {
    if (selected) {
        selected.style.background = '';
    }
    PageMethods.SaveWorkflowDefinition(value('Id'), value('Name'), value('Description'), value('Template'), document.getElementById('Diagram').innerHTML,
        function () { show('已保存'); }, function (error) { show(error.get_message()); });
}

window.addEventListener('load', function () {
    if (value('Id')) {
        PageMethods.GetWorkflowLayout(value('Id'), function (layout) {
            document.getElementById('Diagram').innerHTML = layout;
        });
    }
});
